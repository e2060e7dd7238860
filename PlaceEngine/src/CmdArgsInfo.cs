/*
 * Reads command-line arguments into two flags; instances come only from Parse, since the
 * constructor is private.
 */
namespace PlaceEngine
{
	public class CmdArgsInfo
	{
		private CmdArgsInfo()
		{
		}

		public static CmdArgsInfo Parse(string[] args)
		{
			CmdArgsInfo cai = new CmdArgsInfo();
			cai.parse(args);
			return cai;
		}

		private void parse(string[] args)
		{
			foreach (string arg in args) {
				// Matching is exact and case-sensitive; unrecognised arguments are ignored and
				// repeats change nothing.
				if (arg == "-d") {
					isDebugMode = true;
				} else if (arg == "-notWarnMultiRun") {
					isNotWarnMultiRun = true;
				}
			}
		}

		private bool isDebugMode;
		public bool IsDebugMode {
			get { return isDebugMode; }
		}

		private bool isNotWarnMultiRun;
		public bool IsNotWarnMultiRun {
			get { return isNotWarnMultiRun; }
		}
	}
}
