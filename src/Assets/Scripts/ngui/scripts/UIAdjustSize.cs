/*
 * Resizes an NGUI widget to a given width or height after snapping it pixel-perfect, keeping its
 * aspect ratio from that side.
 */
using UnityEngine;

namespace UI {
	public  class UIAdjustSize
	{	
		
		public static  void  AdjustByWidth(UIWidget _widget , int _size)
		{
			_widget.MakePixelPerfect();
			_widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			_widget.width = _size;
		}
		
		public static  void  AdjustByHeigth(UIWidget _widget , int _size)
		{
			_widget.MakePixelPerfect();
			_widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			_widget.height = _size;
		}	
		
	}
}
