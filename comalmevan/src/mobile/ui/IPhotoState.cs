using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A screen that shows the photos taken on it.
	/// </summary>
	public interface IPhotoState
	{
		/// <summary>
		/// The y at which the first photo is placed.
		/// </summary>
		int getFirstPhotoY();
		void removePhoto(Uri photoURI);
	}
}
