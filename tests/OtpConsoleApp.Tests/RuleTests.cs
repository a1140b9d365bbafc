using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using OtpConsoleApp.Services;
using Xunit;

namespace OtpConsoleApp.Tests
{
    [Collection("StandIns")]
    public class RuleTests
    {
        [Fact]
        public void OtpMatchesOnlyTheExactSavedCode()
        {
            var otpService = new OtpService();
            Assert.False(otpService.ValidateOtp(""));

            string otp = otpService.GenerateOTP();
            otpService.SaveOtp(otp);

            Assert.False(otpService.ValidateOtp(" " + otp));
            Assert.False(otpService.ValidateOtp(otp + " "));
            Assert.True(otpService.ValidateOtp(otp));
        }

        [Theory]
        [InlineData("9876543214", "", 1)]
        [InlineData("98765", "code", 1)]
        [InlineData("9876543214", "code", 0)]
        public void SmsWithoutASuccessStatusIsNotSent(string mobile, string message, int maxRetries)
        {
            var smsService = new SmsService(Settings("SmsApiUrl", "http://localhost:5080/sms"));

            Assert.False(smsService.SendOtpWithRetry(mobile, message, maxRetries).Result);
        }

        [Theory]
        [InlineData("SenderEmail", "")]
        [InlineData("SmtpPort", "25a")]
        public void EmailSettingsFaultIsReportedAsFalse(string key, string value)
        {
            var emailService = new EmailService(Settings(key, value));

            Assert.False(emailService.SendEmail("user@example.com", "Your OTP", "123456"));
        }

        private static IConfiguration Settings(string key, string value)
        {
            var settings = new Dictionary<string, string?>
            {
                ["SenderEmail"] = "otp@localhost",
                ["SmtpServer"] = "localhost",
                ["SmtpPort"] = "2525",
                [key] = value
            };
            return new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        }
    }
}
