/*
 * Reuses a single event-args object for every pointer event, so raising an event allocates
 * nothing.
 */
using System;
using System.Collections.Generic;
using TouchScript.Pointers;

namespace TouchScript
{
    /// <summary>
    /// Event arguments for pointer states.
    /// </summary>
    public class PointerEventArgs : EventArgs
    {
        private static PointerEventArgs instance;

        /// <summary>
        /// Gets the pointers.
        /// </summary>
        /// <value>
        /// The pointers.
        /// </value>
        public IList<Pointer> Pointers { get; private set; }

        private PointerEventArgs()
        { }

        /// <summary>
        /// Returns a chached instance of event args.
        /// </summary>
        /// <param name="pointers">The pointers.</param>
        /// <returns>An instance of <see cref="PointerEventArgs"/> to be passed into an event.</returns>
        public static PointerEventArgs GetCachedEventArgs(IList<Pointer> pointers)
        {
            // Creates the shared instance on first use. Each call overwrites Pointers, so a
            // handler that keeps the args sees the pointers of the next call.
            if (instance == null) instance = new PointerEventArgs();
            instance.Pointers = pointers;
            return instance;
        }
    }
}
