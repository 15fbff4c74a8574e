// Stand-in for the JSON library's result: success, or failure with its message.
namespace FullSerializer
{
    public struct fsResult
    {
        public static readonly fsResult Success = new fsResult();

        private readonly string error;

        private fsResult(string error)
        {
            this.error = error;
        }

        internal static fsResult Fail(string error)
        {
            return new fsResult(error);
        }

        public bool Failed
        {
            get { return error != null; }
        }

        // This replacement raises no warnings.
        public bool HasWarnings
        {
            get { return false; }
        }

        public string FormattedMessages
        {
            get { return error ?? ""; }
        }
    }
}
