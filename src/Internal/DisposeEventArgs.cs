using System;

namespace NationalInstruments.VeriStand.Internal
{
    /// <summary>
    /// The event data of an object that has been disposed.
    /// </summary>
    public class DisposeEventArgs : EventArgs
    {
        /// <summary>
        /// The object that has been disposed
        /// </summary>
        public object DisposedObject { get; private set; }

        public DisposeEventArgs(object disposedObject)
        {
            DisposedObject = disposedObject;
        }
    }
}
