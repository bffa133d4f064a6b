/*
 * Does nothing and always validates; ExecuteStart still logs a success for every run.
 */
using EWatch.Models;

namespace EWatch.Actions
{
    public class ActionNop : BaseAction
    {
        public const string Name = "nop";

        public ActionNop() { }

        public override bool Validate()
        {
            return true;
        }

        public override void Execute(LogData data) { }
    }
}
