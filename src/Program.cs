/*
 * Runs a console one-time-password check. It loads the required appsettings.json and registers the
 * services as singletons. It then reads and validates a mobile number and an email address. Next
 * it generates a code, stores it in OtpService, and sends it by SMS and then by email. Unless both
 * sends fail, it reads the user's entry and checks it against the stored code.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OtpConsoleApp.Services;

namespace OtpConsoleApp
{
    class Program
    {
        static async Task Main()
        {
            var config = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .Build();

            var services = new ServiceCollection();
            // The singleton lifetime matters here: the OtpService instance that stores the code is
            // the same one that later validates it.
            services.AddSingleton<IConfiguration>(config);
            services.AddSingleton<OtpService>();
            services.AddSingleton<EmailService>();
            services.AddSingleton<SmsService>();

            var provider = services.BuildServiceProvider();

            var smsService = provider.GetRequiredService<SmsService>();
            var emailService = provider.GetRequiredService<EmailService>();
            var otpService = provider.GetRequiredService<OtpService>();

            Console.Write("Enter Mobile Number (10 digits): ");
            string mobile = Console.ReadLine() ?? "";

            // Accepts exactly ten characters that parse as a long; otherwise the program waits for
            // a key and exits.
            if (mobile.Length != 10 || !long.TryParse(mobile, out _))
            {
                Console.WriteLine("Invalid mobile number. Must be 10 digits.");
                Console.ReadKey();
                return;
            }

            Console.Write("Enter Email Address: ");
            string email = Console.ReadLine() ?? "";

            if (!IsValidEmail(email))
            {
                Console.WriteLine("Invalid email address format.");
                Console.ReadKey();
                return;
            }

            
            string otp = otpService.GenerateOTP();
            otpService.SaveOtp(otp);

       
            // Already URL-encoded for the SMS query: '+' stands for a space and %2F for a slash.
            // The email gets it decoded.
            string otpMessage =
               otp + "+is+OTP.+DO+NOT+disclose+it+to+anyone.+Bank+never+asks+for+OTP.+Ref+No-REF705.+Call+18000000000%2F18000000001+for+dispute-Demo+Lender";


            bool smsResult = await smsService.SendOtpWithRetry(mobile, otpMessage, 1);
            bool emailResult = emailService.SendEmail(email, "Your OTP", WebUtility.UrlDecode(otpMessage));

            // The flow continues if at least one channel reported success, so either delivery path
            // is enough to reach the OTP prompt.
            if (!smsResult && !emailResult)
            {
                Console.WriteLine("Both SMS and Email sending failed.");
                return;
            }

            Console.Write("Enter the OTP you received: ");
            string enteredOtp = Console.ReadLine() ?? "";

            if (!otpService.ValidateOtp(enteredOtp))
            {
                Console.WriteLine("Invalid or expired OTP");
                Console.ReadKey();
                return;
            }

            Console.WriteLine("OTP verified successfully!");
        }

        static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return false;
            string pattern = @"^(?!.*\.\.)(?!\.)(?!.*\.$)[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}$";
            return Regex.IsMatch(email, pattern);
        }
    }
}
