using EWatch.Models;

namespace EWatch.Server.Commands
{
	public class GetCommand : BaseCommand
	{
		public GetCommand ()
		{
		}
		/// <summary>
		/// Clients select this command by sending the request name "get".
		/// </summary>
		public override string Name{get{return "get";}}

		/// <summary>
		/// Replies with the entries matched most recently, oldest first.
		/// </summary>
		public override bool Execute(Session session, string[] args)
		{
			foreach (LogData data in CommandServer.GetHistory())
			{
				session.WriteLogData(data);
			}
			return true;
		}
	}
}
