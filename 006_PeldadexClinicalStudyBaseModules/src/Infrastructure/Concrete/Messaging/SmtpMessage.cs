/*
 * An internal IMessanger implementation whose Send takes a subject, a body, a sender, and To and
 * Cc address arrays.
 */
using Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Messaging;

namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Concrete.Messaging
{
    class SmtpMessage : IMessanger
    {
        public void Send(string msgSubject, string msgBody, string from, string[] to, string[] cc)
        {
            throw new System.NotImplementedException();
        }
    }
}
