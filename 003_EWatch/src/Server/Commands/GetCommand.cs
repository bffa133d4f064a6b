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
	}
}
