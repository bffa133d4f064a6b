namespace EWatch.Server.Commands
{
	/// <summary>
	/// From now on every matched entry is written to this connection, until it is closed.
	/// </summary>
	public class ReceiveCommand : BaseCommand
	{
		public override string Name{get{return "receive";}}

		public override bool Execute(Session session, string[] args)
		{
			session.Receiving = true;
			return true;
		}
	}
}
