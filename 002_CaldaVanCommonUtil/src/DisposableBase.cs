/*
 * Gives subclasses a dispose path that runs once: Dispose raises Disposing, calls the abstract
 * Dispose(true), sets the flag, then raises Disposed. Subclasses call GuardDisposed before work to
 * throw once disposed.
 */
using System;
using CaldaVan.CommonUtil.Extensions;

namespace CaldaVan.CommonUtil
{
    public abstract class DisposableBase : IDisposable
    {
        private bool _disposed = false;

        protected DisposableBase()
        {
        }

        public bool IsDisposed
        {
            get
            {
                return this._disposed;
            }
        }

        public event EventHandler Disposing;

        public event EventHandler Disposed;

        public void Dispose()
        {
            // Later calls return here, so neither event nor Dispose(true) runs twice.
            if (this._disposed)
                return;

            this.FireDisposing(EventArgs.Empty);
            this.Dispose(true);
            // Set only after Dispose(true) returns; if that throws, Disposed is not raised and a
            // later Dispose runs again.
            this._disposed = true;
            this.FireDisposed(EventArgs.Empty);
        }

        protected void FireDisposed(EventArgs e)
        {
            EventExtensions.FireEvent(this.Disposed, this, e);
        }

        protected void FireDisposing(EventArgs e)
        {
            EventExtensions.FireEvent(this.Disposing, this, e);
        }

        protected virtual void GuardDisposed()
        {
            if (this._disposed)
                throw new ObjectDisposedException("Cannot access disposed object.");
        }

        protected abstract void Dispose(bool disposing);
    }
}
