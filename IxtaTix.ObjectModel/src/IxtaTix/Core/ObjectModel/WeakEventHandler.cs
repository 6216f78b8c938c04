using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaTix.Core.ObjectModel
{
	/// <summary>
	/// Ties each weakly held delegate's lifetime to its owner without keeping the owner alive.
	/// </summary>
	internal static class HandlerOwners
	{
		private static readonly ConditionalWeakTable<object, List<Delegate>> Owners = new ConditionalWeakTable<object, List<Delegate>>();

		internal static void Keep( Delegate target )
		{
			if ( target?.Target != null )
			{
				var delegates = Owners.GetOrCreateValue( target.Target );
				lock ( delegates )
					delegates.Add( target );
			}
		}
	}

	/// <summary>
	/// When using C# events, it is very common to subscribe to an event with code similar to the following:
	/// <code>
	/// var currentTimeView = timerController.CurrentTimeView;
	/// currentTimeView.CurrentTimeTracked += CurrentTimeView_CurrentTimeTracked;
	/// </code>
	/// In this code sample, we are subscribing to the CurrentTimeTracked event on the CurrentTimeView. 
	/// This is strong subscription. To prevent memory leaks in your application, it is important to remove 
	/// these subscriptions when your listener is done using the events. However, in many situations it is 
	/// managing unsubscriptions is difficult in if the subscription is held beyond the time we need it. 
	/// The WeakEventHandler provides a simple way to create weak subscriptions to an event. To create a 
	/// weak subscription, you can do the following:
	/// <code>
	/// var weakReference = new WeakEventHandler&lt;CurrentTrackingTimeEventArgs&gt;(CurrentTimeView_CurrentTimeTracked);
	///	currentTimeView.CurrentTimeTracked += weakReference;
	/// </code>
	/// Creation of the weak reference does create some overhead and should be used when there is a need to 
	/// not track the subscription. In tight performance situations, these weak references should be avoided
	/// and instead standard strong subscription.</summary>
	public class WeakEventHandler<TEventArgs> : WeakReference<EventHandler<TEventArgs>>
		where TEventArgs : EventArgs
	{

		/// <summary>
		/// Create a new weak reference reference to the EventHandler&lt;TEventArgs&gt; delegate. 
		/// </summary>
		/// <param name="target"></param>
		/// <remarks>
		/// If the source of the delegate (delegate owner) is garbage collected before the
		/// delagate, this weak event handler will not Invoke the method. If you need to respond
		/// to events in the event that other entities have destroyed their references to the
		/// source of the event, then you should just use regular .NET event subscription.
		/// </remarks>
		public WeakEventHandler( EventHandler<TEventArgs> target )
			: base( target )
		{
			HandlerOwners.Keep( target );
		}

		/// <summary>
		/// Invokes the EventHandler if it is still alive. This method exists because it is not possible
		/// to invoke a delegate within an if statement. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Invoke(object sender, TEventArgs e )
		{
			// Invoke it if it is still alive. 
			Target?.Invoke( sender, e );
		}


		/// <summary>
		/// Implicit conversion will return a new copy of the delegate for the weak event handler. If
		/// the weak event handler is still alive.
		/// </summary>
		/// <param name="weakEventHandler"></param>
		/// <returns></returns>
		public static implicit operator EventHandler<TEventArgs>(WeakEventHandler<TEventArgs> weakEventHandler)
		{
			// A null wrapper, or one whose handler was collected, converts to null. An event
			// ignores a null delegate on += and -=, so subscribing a dead wrapper adds no entry.
			if ( weakEventHandler == null || !weakEventHandler.IsAlive )
				return null;

			// The new delegate points at this wrapper, not at the wrapped handler. The event
			// source therefore keeps the wrapper alive, while the handler stays reachable only
			// through the weak reference. Invoke reads Target again because the handler can be
			// collected after the IsAlive check. Each conversion builds a new delegate, but
			// delegates compare by target object and method. So -= with the same wrapper instance
			// removes what += added, as long as the handler is still alive.
			return new EventHandler<TEventArgs>( weakEventHandler.Invoke );
		}
	}


	/// <summary>
	/// When using C# events, it is very common to subscribe to an event with code similar to the following:
	/// <code>
	/// var currentTimeView = timerController.CurrentTimeView;
	/// currentTimeView.CurrentTimeTracked += CurrentTimeView_CurrentTimeTracked;
	/// </code>
	/// In this code sample, we are subscribing to the CurrentTimeTracked event on the CurrentTimeView. 
	/// This is strong subscription. To prevent memory leaks in your application, it is important to remove 
	/// these subscriptions when your listener is done using the events. However, in many situations it is 
	/// managing unsubscriptions is difficult in if the subscription is held beyond the time we need it. 
	/// The WeakEventHandler provides a simple way to create weak subscriptions to an event. To create a 
	/// weak subscription, you can do the following:
	/// <code>
	/// var weakReference = new WeakEventHandler&lt;CurrentTrackingTimeEventArgs&gt;(CurrentTimeView_CurrentTimeTracked);
	///	currentTimeView.CurrentTimeTracked += weakReference;
	/// </code>
	/// Creation of the weak reference does create some overhead and should be used when there is a need to 
	/// not track the subscription. In tight performance situations, these weak references should be avoided
	/// and instead standard strong subscription.</summary>
	public class WeakEventHandler : WeakReference<EventHandler>
	{

		/// <summary>
		/// Create a new weak reference reference to the EventHandler delegate. 
		/// </summary>
		/// <param name="target"></param>
		/// <remarks>
		/// If the source of the delegate (delegate owner) is garbage collected before the
		/// delagate, this weak event handler will not Invoke the method. If you need to respond
		/// to events in the event that other entities have destroyed their references to the
		/// source of the event, then you should just use regular .NET event subscription.
		/// </remarks>
		public WeakEventHandler( EventHandler target )
			: base( target )
		{
			HandlerOwners.Keep( target );
		}

		/// <summary>
		/// Invokes the EventHandler if it is still alive. This method exists because it is not possible
		/// to invoke a delegate within an if statement. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Invoke( object sender, EventArgs e )
		{
			// Invoke it if it is still alive. 
			Target?.Invoke( sender, e );
		}


		/// <summary>
		/// Implicit conversion will return a new copy of the delegate for the weak event handler. If
		/// the weak event handler is still alive.
		/// </summary>
		/// <param name="weakEventHandler"></param>
		/// <returns></returns>
		public static implicit operator EventHandler( WeakEventHandler weakEventHandler )
		{
			// Same rule as the generic wrapper: a null or collected handler converts to null, and
			// += or -= with null leaves the event unchanged.
			if ( weakEventHandler == null || !weakEventHandler.IsAlive )
				return null;

			// The returned delegate holds this wrapper strongly and the handler only weakly.
			// Because delegates compare by target and method, -= with the same wrapper instance
			// removes the subscription, but only while the conversion still yields a delegate.
			return new EventHandler( weakEventHandler.Invoke );
		}
	}


	/// <summary>
	/// When using C# events, it is very common to subscribe to an event with code similar to the following:
	/// <code>
	/// var currentTimeView = timerController.CurrentTimeView;
	/// currentTimeView.CurrentTimeTracked += CurrentTimeView_CurrentTimeTracked;
	/// </code>
	/// In this code sample, we are subscribing to the CurrentTimeTracked event on the CurrentTimeView. 
	/// This is strong subscription. To prevent memory leaks in your application, it is important to remove 
	/// these subscriptions when your listener is done using the events. However, in many situations it is 
	/// managing unsubscriptions is difficult in if the subscription is held beyond the time we need it. 
	/// The WeakEventHandler provides a simple way to create weak subscriptions to an event. To create a 
	/// weak subscription, you can do the following:
	/// <code>
	/// var weakReference = new WeakEventHandler&lt;CurrentTrackingTimeEventArgs&gt;(CurrentTimeView_CurrentTimeTracked);
	///	currentTimeView.CurrentTimeTracked += weakReference;
	/// </code>
	/// Creation of the weak reference does create some overhead and should be used when there is a need to 
	/// not track the subscription. In tight performance situations, these weak references should be avoided
	/// and instead standard strong subscription.</summary>
	public class WeakPropertyChangedHandler : WeakReference<PropertyChangedEventHandler>
	{

		/// <summary>
		/// Create a new weak reference reference to the PropertyChangedEventHandler delegate. 
		/// </summary>
		/// <param name="target"></param>
		/// <remarks>
		/// If the source of the delegate (delegate owner) is garbage collected before the
		/// delagate, this weak event handler will not Invoke the method. If you need to respond
		/// to events in the event that other entities have destroyed their references to the
		/// source of the event, then you should just use regular .NET event subscription.
		/// </remarks>
		public WeakPropertyChangedHandler( PropertyChangedEventHandler target )
			: base( target )
		{
			Target = target;
			HandlerOwners.Keep( target );
		}

		/// <summary>
		/// Invokes the EventHandler if it is still alive. This method exists because it is not possible
		/// to invoke a delegate within an if statement. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Invoke(object sender, PropertyChangedEventArgs e )
		{
			// Invoke it if it is still alive. 
			Target?.Invoke( sender, e );
		}


		/// <summary>
		/// Implicit conversion will return a new copy of the delegate for the weak event handler. If
		/// the weak event handler is still alive.
		/// </summary>
		/// <param name="weakEventHandler"></param>
		/// <returns></returns>
		public static implicit operator PropertyChangedEventHandler(WeakPropertyChangedHandler weakEventHandler)
		{
			// A null or collected handler converts to null, which += and -= on a PropertyChanged
			// event ignore.
			if ( weakEventHandler == null || !weakEventHandler.IsAlive )
				return null;

			// The event source holds this wrapper through the returned delegate, and the wrapper
			// holds the handler weakly. Invoke rechecks Target, since the handler may be collected
			// between the IsAlive check and the event firing.
			return new PropertyChangedEventHandler( weakEventHandler.Invoke );
		}
	}
}
