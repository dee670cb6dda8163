using System.Collections;
using System.Data;
using System.Drawing;

namespace Sollevo
{
	/// <summary>
	/// The state formPresentation keeps for the presentation of one server: its files, the slide
	/// and animation step shown, its links and animations, and the strokes drawn on each slide.
	/// </summary>
	internal class Context
	{
		internal int PresentationID;
		internal string pathToFiles;
		internal string pathToXmlData;
		internal bool IsOffline;
		internal bool PresentationReady;
		internal bool startPresentation;

		/// <summary>Paths of the slide images; slide n is arr[n-1].</summary>
		internal ArrayList arr = new ArrayList();
		/// <summary>The presentation's description (NAME.xml).</summary>
		internal DataSet ds;
		/// <summary>One table of strokes per slide; slide n is table n-1.</summary>
		internal DataSet dsDrawPoint;
		internal ArrayList arrRect = new ArrayList();
		internal ArrayList arrAnim = new ArrayList();
		internal Bitmap bitmapCurrentSlide;
		internal int slideIndex;
		internal int stepOfSlide;
		internal int stepsOfSlide;
		/// <summary>True until the shown slide has been loaded with its links and steps.</summary>
		internal bool IsSlideChange;

		internal bool isPainting;
		internal string Action = "Point";
		internal Color countColor = Color.Red;
		internal int sizePen = 2;

		internal Context(int presentationID, string pathToFiles, string pathToXmlData)
		{
			PresentationID = presentationID;
			this.pathToFiles = pathToFiles;
			this.pathToXmlData = pathToXmlData;
			ReinitContext();
		}

		/// <summary>Forgets the loaded presentation, so the next one starts on slide 1.</summary>
		internal void ReinitContext()
		{
			arr.Clear();
			arrRect.Clear();
			arrAnim.Clear();
			ds = null;
			dsDrawPoint = new DataSet();
			bitmapCurrentSlide = null;
			slideIndex = 1;
			stepOfSlide = 1;
			stepsOfSlide = 1;
			IsSlideChange = true;
			isPainting = false;
			startPresentation = false;
		}
	}
}
