/*
 * Holds a user's mobile number and email address, both defaulting to empty.
 */
namespace OtpConsoleApp.Models
{
    public class UserInfo
    {
        public string MobileNo { get; set; } = string.Empty;
        public string EmailId { get; set; } = string.Empty;
    }
}
