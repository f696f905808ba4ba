/*
 * Declares how mail is sent: server settings, an enabled flag, and queued or blocking sends.
 */
using System.Net.Mail;
namespace Solrovan.Email
{
	public enum SendType
	{
		Queue,
		Block,
	}
	public interface IEmailSender
	{
		SmtpParams ServerParams { get; set; }
		bool Enabled { get; }
		void SendMail(MailMessage msg, SendType send_type, System.Threading.CancellationToken ct);
	}

}
