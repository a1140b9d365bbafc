/*
 * Sends a text through an HTTP GET to a configured gateway, building the query from configuration
 * values and the caller's number and message. Each attempt logs the URL with the password masked,
 * the status code and the response body. The method returns true on the first success status.
 */
using System;
using System.Net.Http;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

namespace OtpConsoleApp.Services
{
    public class SmsService
    {
        private readonly IConfiguration _config;
        private readonly HttpClient _httpClient;

        public SmsService(IConfiguration config)
        {
            _config = config;

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            var handler = new SocketsHttpHandler();
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Makes up to maxRetries attempts; a value below 1 makes none and returns false. A
        /// non-success status moves straight to the next attempt, while an exception waits two
        /// seconds first.
        /// </summary>
        public async Task<bool> SendOtpWithRetry(string mobile, string message, int maxRetries = 1)
        {
            for (int attempt = 1; attempt <= maxRetries; attempt++)
            {
                try
                {
                    // An invalid number ends the whole method at once, with no further attempts.
                    if (mobile.Length != 10 || !long.TryParse(mobile, out _))
                    {
                        Console.WriteLine("Invalid mobile number. Must be 10 digits.");
                        return false;
                    }

                    // The message is inserted as given, with no encoding here, so callers must
                    // pass text that is already URL-encoded; the number is sent with 91 in front.
                    var url = $"{_config["SmsApiUrl"]}?dcode=YOUR_DCODE" +
                               $"&subuid={_config["SmsUser"]}&pwd={_config["SmsPassword"]}&sender={_config["SmsSender"]}" +
                               $"&pno=91{mobile}&msgtxt={message}" +
                               "&intflag=0&msgtype=S&alert=1";

                    // Only the logged copy is masked; the request itself still carries the real
                    // password.
                    var loggedUrl = url.Replace($"&pwd={_config["SmsPassword"]}&", "&pwd=***&");
                    Console.WriteLine("[OTP SMS URL] " + loggedUrl);

                    var response = await _httpClient.GetAsync(url);

                    Console.WriteLine($"[HTTP Status] {response.StatusCode}");
                    var responseBody = await response.Content.ReadAsStringAsync();
                    Console.WriteLine("[SMS Response] " + responseBody);

                    if (response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("SMS sent successfully!");
                        return true;
                    }
                    else
                    {
                        Console.WriteLine($"Failed to send SMS. Status: {response.StatusCode}");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ERROR] Attempt {attempt} of {maxRetries}");
                    Console.WriteLine("Message: " + ex.Message);
                    var inner = ex.InnerException;
                    while (inner != null)
                    {
                        Console.WriteLine("Inner Exception: " + inner.Message);
                        inner = inner.InnerException;
                    }
                    await Task.Delay(2000);
                }
            }
            return false;
        }
    }
}
