// Stands in for the platform projects' IWhatsapp: prints the WhatsApp chat it would open.
using System;
using BookStore.Contracts.Services.General;

namespace PhoneHost
{
    sealed class Whatsapp : IWhatsapp
    {
        readonly Action<string> report;

        public Whatsapp(Action<string> report) { this.report = report; }

        public void sendMessage(string number) => report("chat with " + number);
    }
}
