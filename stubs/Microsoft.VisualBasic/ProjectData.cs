// Stand-in for Microsoft.VisualBasic on Mono: ProjectData keeps the error that a Visual Basic error handler is dealing with.
using System;

namespace Microsoft.VisualBasic.CompilerServices
{
    public sealed class ProjectData
    {
        [ThreadStatic]
        private static Exception projectError;

        private ProjectData()
        {
        }

        /// <summary>
        /// Keeps the exception as the current error.
        /// </summary>
        public static void SetProjectError(Exception ex)
        {
            projectError = ex;
        }

        /// <summary>
        /// Clears the current error.
        /// </summary>
        public static void ClearProjectError()
        {
            projectError = null;
        }
    }
}
