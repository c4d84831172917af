using System;

namespace com.almevan.mobile.ui
{
	/// <summary>
	/// A pad the signature is drawn on.
	/// </summary>
	public interface ISignaturePad
	{
		void clear();
		void drawLine(float x1, float y1, float x2, float y2);
		/// <summary>
		/// The strokes in the format SignatureData.getEncodedSignatureData writes.
		/// </summary>
		String getEncodedSignatureData();
		int getWidth();
		bool hasData();
	}
}
