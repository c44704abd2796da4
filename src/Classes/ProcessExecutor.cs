using System.Diagnostics;
using System.Reflection;
using log4net;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// Runs a program with its arguments, waits for it to end and captures its exit code and
    /// output.
    /// </summary>
    public class ProcessExecutor
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string _fileName;
        private readonly string _arguments;
        private readonly string _workingDirectory;
        private readonly bool _showWindow;

        public ProcessExecutor(string fileName, string arguments, string workingDirectory = null, bool showWindow = false)
        {
            _fileName = fileName;
            _arguments = arguments;
            _workingDirectory = workingDirectory;
            _showWindow = showWindow;
        }

        /// <summary>
        /// Runs the program to its end. A failed run is logged unless logFailure is false, for
        /// programs whose non-zero exit code is expected.
        /// </summary>
        public ElevatedCommandResult Execute(bool logFailure = true)
        {
            var startInfo = new ProcessStartInfo(_fileName, _arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = !_showWindow,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = _workingDirectory ?? string.Empty
            };

            using (var process = Process.Start(startInfo))
            {
                // Both streams are read at once so that neither pipe fills up and blocks the
                // program.
                var stdOutput = process.StandardOutput.ReadToEndAsync();
                var stdError = process.StandardError.ReadToEndAsync();
                process.WaitForExit();

                var result = new ElevatedCommandResult(process.ExitCode, stdOutput.Result, stdError.Result);
                if (logFailure && !result.WasExecutionSuccessful())
                    Log.Error($"{_fileName} {_arguments} exited with code {result.ExitCode}: {result.StdError}");
                return result;
            }
        }
    }

    public class ElevatedCommandResult
    {
        public ElevatedCommandResult(int exitCode, string stdOutput, string stdError)
        {
            ExitCode = exitCode;
            StdOutput = stdOutput;
            StdError = stdError;
        }

        public int ExitCode { get; }
        public string StdOutput { get; }
        public string StdError { get; }

        public bool WasExecutionSuccessful()
        {
            return ExitCode == 0;
        }
    }
}
