// Stands in for the platform projects' IMessage (Android toasts): prints the toast (long or short alike).
using System;
using BookStore.Contracts.Services.General;

namespace PhoneHost
{
    sealed class Message : IMessage
    {
        readonly Action<string> report;

        public Message(Action<string> report) { this.report = report; }

        public void LongTime(string message) => report(message);

        public void ShortTime(string message) => report(message);
    }
}
