using System;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SystemEx;

namespace SW_API
{
    /// <summary>
    /// Represents your current progress during an operation.
    /// </summary>
    public class ProgressBar
    {
        internal UserProgressBar _progressBar;

        /// <summary>
        /// The interop bar is kept without a null check, and every method forwards to it directly,
        /// so a null bar fails on first use.
        /// </summary>
        internal ProgressBar(UserProgressBar progressBar)
        {
            _progressBar = progressBar;
        }

        /// <summary>
        /// Starts the user progress bar.
        /// </summary>
        /// <param name="lowerBound">The lowest position of the progress bar.</param>
        /// <param name="upperBound">The highest position of the progress bar.</param>
        /// <param name="progressBarTitle">The title of the progress bar.</param>
        /// example [C#]
        /// UserProgressBar swProgressBar;
        /// swProgressBar = swApp.GetUserProgressBar();
        /// swProgressBar.Start(0, iThreadCount, "My Progress");
        /// swProgressBar.UpdateProgress(iProcessedThreadCount + 1);
        public bool Start(int lowerBound, int upperBound, string progressBarTitle)
        {
            // The bounds and title pass through unchanged; nothing here checks that lowerBound
            // does not exceed upperBound.
            return _progressBar.Start(lowerBound, upperBound, progressBarTitle);
        }

        /// <summary>
        /// Closes the user progress bar.
        /// </summary>
        /// <returns>True if the user progress bar is closed, false otherwise</returns>
        /// example
        /// UserProgressBar swProgressBar;
        /// swProgressBar = swApp.GetUserProgressBar();
        /// swProgressBar.Start(0, iThreadCount, "My Progress");
        /// swProgressBar.UpdateProgress(iProcessedThreadCount + 1);
        /// progressBar.End();
        public bool End()
        {
            return _progressBar.End();
        }

        /// <summary>
        /// Updates the progress by a given position.
        /// </summary>
        /// <param name="position">the position in the progress bar to use as an indicator to show your progress</param>
        /// <returns>True if user wants to cancel, False otherwise</returns>
        /// example
        /// UserProgressBar swProgressBar;
        /// swProgressBar = swApp.GetUserProgressBar();
        /// swProgressBar.Start(0, iThreadCount, "My Progress");
        /// swProgressBar.UpdateProgress(iProcessedThreadCount + 1);
        public bool UpdateProgress(int position)
        {
            // The interop call returns an int rather than a bool. Only 1 becomes true (cancel
            // requested); every other value, including 0 and negatives, becomes false.
            return _progressBar.UpdateProgress(position) == 1;
        }

        /// <summary>
        /// Updates the title of the user progress bar.
        /// </summary>
        /// <param name="progressBarTitle">title of your user progress bar</param>
        /// <returns>True if title of the user progress bar is updated, False otherwise</returns>
        /// example
        /// UserProgressBar swProgressBar;
        /// swProgressBar = swApp.GetUserProgressBar();
        /// swProgressBar.Start(0, iThreadCount, "My Progress");
        /// swProgressBar.UpdateTitle("Complete");
        public bool UpdateTitle(string progressBarTitle)
        {
            return _progressBar.UpdateTitle(progressBarTitle);
        }
    }
}
