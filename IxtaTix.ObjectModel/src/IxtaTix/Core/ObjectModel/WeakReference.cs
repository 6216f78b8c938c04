namespace IxtaTix.Core.ObjectModel
{
	/// <summary>
	/// Wraps the WeakReference class in a more intuitive class. 
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class WeakReference<T> : System.WeakReference
		where T : class
	{
		/// <summary>
		/// Creates a new weak reference object that references the same object 
		/// as Target
		/// </summary>
		/// <param name="target"></param>
		public WeakReference( T target )
			: base( target )
		{
		}

		/// <summary>
		/// Creates a new weak reference object that references the same object 
		/// as Target. This constructor provides a track resurrection flag that 
		/// indicates whether to continue tracking the object after finalization.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="trackResurrection"></param>
		public WeakReference( T target, bool trackResurrection )
			: base( target, trackResurrection )
		{
		}


		/// <summary>
		/// A strongly typed target property
		/// </summary>
		public new T Target
		{
			get
			{
				// Yields null once the object is collected. It also yields null, rather than
				// throwing, if a non-T was assigned through the base System.WeakReference.Target.
				return base.Target as T;
			}

			set
			{
				base.Target = value;
			}
		}
	}
}
