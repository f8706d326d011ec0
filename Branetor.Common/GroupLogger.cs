/*
 * Passes each line and each exception to every logger in Handlers, in list order. Several
 * destinations can then sit behind a single ILogger.
 */
namespace Branetor.Common {
    using System;
    using System.Collections.Generic;
    using Branetor.Common;

    public class GroupLogger : ILogger {

        private List<ILogger> handlers = new List<ILogger>();
        public List<ILogger> Handlers {
            get {
                return handlers;
            }
            set {
                // The setter replaces the whole list, and later writes iterate whichever list was
                // set last.
                handlers = value;
            }
        }

        public GroupLogger() {
        }

        public void WriteLine(string message) {
            foreach (ILogger handler in Handlers) {
                handler.WriteLine(message);
            }
        }

        public void Log(Exception ex) {
            foreach (ILogger handler in Handlers) {
                handler.Log(ex);
            }
        }

    }

}
