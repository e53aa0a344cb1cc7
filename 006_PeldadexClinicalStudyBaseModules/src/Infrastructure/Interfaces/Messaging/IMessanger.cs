/*
 * Internal contract for sending a subject and body from one sender to To and Cc arrays.
 */
namespace Peldadex.ClinicalStudy.Base.Modules.Infrastructure.Interfaces.Messaging
{
    interface IMessanger
    {
        void Send(string msgSubject, string msgBody, string from, string[] to, string[] cc);
    }
}
