using System.Threading.Tasks;

namespace BookStore.Contracts.Services.General
{
    /// <summary>
    /// Phone number check by an SMS code, done by the platform.
    /// </summary>
    public interface IPhoneAuth
    {
        Task SendOtpCodeAsync(string phoneNumber);
        Task<bool> VerifyOTPCodeAsync(string code);
    }
}
