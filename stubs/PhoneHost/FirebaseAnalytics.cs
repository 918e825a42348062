// Stands in for the platform projects' IFirebaseAnalytics: prints the event it would log.
using System;
using BookStore.Contracts.Services.General;

namespace PhoneHost
{
    sealed class FirebaseAnalytics : IFirebaseAnalytics
    {
        readonly Action<string> report;

        public FirebaseAnalytics(Action<string> report) { this.report = report; }

        public void SendEvent(string eventName, string paramName, string value) => report(eventName + " " + paramName + "=" + value);
    }
}
