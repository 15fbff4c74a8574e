using UnityEngine;

namespace EvbeDex
{
    /// <summary>
    /// An individual measure point for our hand-rolled profiling system.
    /// </summary>
    public class MeasurePoint : MonoBehaviour
    {
        /// <summary>
        /// The next unique ID to use. Used once per MeasurePoint instance.
        /// </summary>
        static int nextNumber;

        /// <summary>
        /// This MeasurePoint's unique ID.
        /// </summary>
        int number;

    }
}
