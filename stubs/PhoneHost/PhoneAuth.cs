// Stands in for the platform projects' IPhoneAuth (SMS one-time code sign-in): "sends" a new
// random code by printing the SMS it would send, and checks a typed code against it.
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using BookStore.Contracts.Services.General;

namespace PhoneHost
{
    sealed class PhoneAuth : IPhoneAuth
    {
        readonly Action<string> report;
        string sentCode;

        public PhoneAuth(Action<string> report) { this.report = report; }

        public Task SendOtpCodeAsync(string phone)
        {
            sentCode = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            report("to " + phone + ": your verification code is " + sentCode);
            return Task.CompletedTask;
        }

        public Task<bool> VerifyOTPCodeAsync(string code) => Task.FromResult(sentCode != null && code?.Trim() == sentCode);
    }
}
