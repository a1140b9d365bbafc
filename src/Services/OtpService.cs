/*
 * Generates a random numeric code with a cryptographic generator and keeps the latest one in
 * instance state for a later exact string comparison.
 */
using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;

namespace OtpConsoleApp.Services
{
    public class OtpService
    {
        private string _currentOtp;

        public string GenerateOTP()
        {
            // The upper bound is exclusive, so codes run from 100000 to 999998.
            _currentOtp = RandomNumberGenerator.GetInt32(100000, 999999).ToString();
            return _currentOtp;
        }

        public void SaveOtp(string otp)
        {
            _currentOtp = otp;
        }

        public bool ValidateOtp(string inputOtp)
        {
            return !string.IsNullOrEmpty(_currentOtp) && _currentOtp == inputOtp;
        }
    }
}
