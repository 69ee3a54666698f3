using System;

namespace CaldaVan.CommonUtil.Extensions
{
	public static class EventExtensions
	{
		/// <summary>
		/// Fires the specified EventHandler.
		/// </summary>
		/// <typeparam name="TEventArgs">The type of the event args.</typeparam>
		/// <param name="handler">The handler to fire.</param>
		/// <param name="sender">The sender</param>
		/// <param name="e">The <see cref="TEventArgs"/> instance containing the event data.</param>
		public static EventHandler<TEventArgs> FireEvent<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs
		{
			// Checking null lets callers raise an event with no subscribers.
			if (handler != null) handler(sender, e);
			// Returns the handler so calls can be chained.
			return handler;
		}
		public static EventHandler FireEvent(this EventHandler handler, object sender, EventArgs e)
		{
			if (handler != null) handler(sender, e);
			return handler;
		}
		/// <summary>
		/// Returns the args so callers can read values set by handlers.
		/// </summary>
		public static TEventArgs FireWithHandler<TEventArgs>(this TEventArgs e, EventHandler<TEventArgs> handler, object sender) where TEventArgs : EventArgs
		{
			if (handler != null) handler(sender, e);
			return e;
		}
		public static EventArgs FireWithHandler(this EventArgs e, EventHandler handler, object sender)
		{
			if (handler != null) handler(sender, e);
			return e;
		}
	}
}
