namespace EWatch.Server.Commands
{
	/// <summary>
	/// One kind of request to the command server; the first word of a request line selects the
	/// command whose Name it equals.
	/// </summary>
	public abstract class BaseCommand
	{
		public abstract string Name{get;}

		/// <summary>
		/// Runs the request on the connection it came from. Returns false to end the connection.
		/// </summary>
		public abstract bool Execute(Session session, string[] args);
	}
}
