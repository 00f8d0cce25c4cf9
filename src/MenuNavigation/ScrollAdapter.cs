namespace MenuNavigation {

	/// <summary>
	/// This is the interface represents the behavior of the scrolling ScrollItemScope shown as the clening viewport.
	/// Adapter exchange items to display as necessary
	/// </summary>
	public interface ScrollAdapter {
		/// <summary>
		/// This is the case without any interractivity from the user. The system choose the default item.
		/// So at this point the system is capable of sending it to the best default item
		/// </summary>
		ScrollItemScope SetDefault();

		/// <summary>
		/// This is for the case the user is scrolling but not with the intention of breaching past the upper limit. So it just scrolls according to the swiping direction.
		/// </summary>
		ScrollItemScope ScrollToCurrent();

		/// <summary>
		/// This is when the user is scrolling and succeeded in crossing the bottom limit.
		/// </summary>
		ScrollItemScope ScrollToNextItem();

		/// <summary>
		/// This is when the user is scrolling and succeeded in crossing the top limit
		/// </summary>
		ScrollItemScope ScrollToPreviousItem();
	}

}
