/*
 * Event arguments carrying a three-state outcome, a message and an optional result object. The
 * constructors end in the status-plus-result one, which always sets Message to an empty string
 * rather than null.
 */
using System;

namespace Assets.Scripts.Common {
    public class ResultEventArgs : EventArgs {
        /// <summary>
        /// Defaults Status to None and Obj to null.
        /// </summary>
        public ResultEventArgs() : this(ResultStatus.None) {
        }

        /// <summary>
        /// A bool maps true to Success and false to Failed, leaving Obj null.
        /// </summary>
        public ResultEventArgs(bool success) : this(success ? ResultStatus.Success : ResultStatus.Failed, null) {
        }

        public ResultEventArgs(ResultStatus status) : this(status, null) {
            Status = status;
            Message = string.Empty;
        }

        public ResultEventArgs(bool success, object result) : this(success ? ResultStatus.Success : ResultStatus.Failed, result) {
            Obj = result;
        }

        public ResultEventArgs(ResultStatus status, object result) {
            Status = status;
            Message = string.Empty;
            Obj = result;
        }

        public ResultStatus Status { get; set; }
        public string Message { get; set; }
        public object Obj { get; set; }
    }

    public enum ResultStatus {
        None,
        Success,
        Failed
    }
}
