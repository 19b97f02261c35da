/*
 * Dispatches the first argument to one example's Run method and passes it the remaining arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Examples
{
    /// <summary>
    /// Runs one short example a library: <c>Examples.exe &lt;name&gt; [args]</c>.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Keys are the command names and use the dictionary's default comparer, so they must match
        /// exactly, including case.
        /// </summary>
        private static readonly Dictionary<string, Action<string[]>> Examples = new Dictionary<string, Action<string[]>>
        {
            { "diagnostics", DiagnosticsExample.Run },
            { "services", ServicesExample.Run },
            { "expressions", ExpressionsExample.Run },
            { "sdata", SDataExample.Run },
            { "contracts", ContractsExample.Run },
            { "requests", RequestsExample.Run },
            { "payments-model", PaymentsModelExample.Run },
            { "payments", PaymentsExample.Run },
            { "controls", ControlsExample.Run },
            { "items", ItemsExample.Run },
            { "resolve", ResolveExample.Run },
            { "functions", FunctionsExample.Run },
            { "plugins", PluginsExample.Run },
            { "signin", SignInExample.Run },
        };

        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment for whichever example is chosen.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Action<string[]> example;
            // With no arguments or an unknown name, prints usage to standard error and exits with
            // 2. Exceptions thrown by an example are not caught here.
            if (args.Length == 0 || !Examples.TryGetValue(args[0], out example))
            {
                Console.Error.WriteLine("usage: Examples.exe <{0}> [args]", string.Join("|", Examples.Keys));
                return 2;
            }

            // Skip(1) drops the example name, so "Examples.exe items 0 5" hands ["0", "5"] to
            // ItemsExample.Run.
            example(args.Skip(1).ToArray());
            return 0;
        }
    }
}
