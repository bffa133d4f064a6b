/*
 * Handles "close": Execute returns false, so Serve leaves its read loop, drops the session and
 * closes the client.
 */
namespace EWatch.Server.Commands
{
	/// <summary>
	/// Ends the connection.
	/// </summary>
	public class CloseCommand : BaseCommand
	{
		public override string Name{get{return "close";}}

		public override bool Execute(Session session, string[] args)
		{
			return false;
		}
	}
}
