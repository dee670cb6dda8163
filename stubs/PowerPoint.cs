// Stand-in for PowerPoint (Microsoft.Office.Interop.PowerPoint, Microsoft.Office.Core), which
// cannot run here. It opens a presentation written as UTF-8 text: one line per slide, shapes
// separated by '|'; "text" is a text box, "*text" a shape that enters on a click, "text>N" a text
// box whose click is a hyperlink to slide N. Slides are saved as JPG images of their text, and the
// show moves a position and raises its events to the sinks given to Advise. No window is opened.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
	public enum MsoTriState { msoFalse, msoTrue, msoCTrue }
	public enum MsoAnimTriggerType { msoAnimTriggerOnPageClick, msoAnimTriggerWithPrevious, msoAnimTriggerAfterPrevious }
}

namespace Microsoft.Office.Interop.PowerPoint
{
	public enum PpShapeFormat { ppShapeFormatWMF }
	public enum PpExportMode { ppRelativeToSlide }
	public enum PpSaveAsFileType { ppSaveAsJPG }
	public enum PpMouseActivation { ppMouseClick }
	public enum PpActionType { ppActionNone, ppActionFirstSlide, ppActionNextSlide, ppActionPreviousSlide, ppActionHyperlink }

	/// <summary>The events interface; its GUID names the connection point.</summary>
	public interface EApplication { }

	public interface _Application
	{
		void Quit();
	}

	public class Application : _Application, UCOMIConnectionPointContainer
	{
		public readonly Presentations Presentations;
		readonly ConnectionPoint events = new ConnectionPoint();

		public Application()
		{
			Presentations = new Presentations(this);
		}

		public void Quit() { }

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			ppCP = riid == typeof(EApplication).GUID ? events : null;
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotSupportedException();
		}

		/// <summary>Calls, on every advised sink, the public method with this DispId.</summary>
		internal void Raise(int dispId, object argument)
		{
			List<object> sinks;
			lock (events.sinks)
				sinks = new List<object>(events.sinks.Values);
			foreach (object sink in sinks)
				foreach (MethodInfo method in sink.GetType().GetMethods())
				{
					DispIdAttribute id = (DispIdAttribute)Attribute.GetCustomAttribute(method, typeof(DispIdAttribute));
					if (id != null && id.Value == dispId)
						method.Invoke(sink, new object[] { argument });
				}
		}

		class ConnectionPoint : UCOMIConnectionPoint
		{
			internal readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
			int nextCookie = 1;

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				lock (sinks)
				{
					pdwCookie = nextCookie++;
					sinks.Add(pdwCookie, pUnkSink);
				}
			}

			public void Unadvise(int dwCookie)
			{
				lock (sinks)
					sinks.Remove(dwCookie);
			}

			public void GetConnectionInterface(out Guid pIID) { pIID = typeof(EApplication).GUID; }
			public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
			public void EnumConnections(out UCOMIEnumConnections ppEnum) { throw new NotSupportedException(); }
		}
	}

	public class ApplicationClass : Application { }

	public class Presentations
	{
		readonly Application application;

		internal Presentations(Application application)
		{
			this.application = application;
		}

		public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
		{
			Presentation presentation = new Presentation();
			presentation.Load(application, FileName);
			return presentation;
		}
	}

	public class _Presentation
	{
		public string Name;
		public readonly Collection<Slide> Slides = new Collection<Slide>();
		public SlideShowSettings SlideShowSettings;
		public SlideShowWindow SlideShowWindow;
		internal Application application;

		internal void Load(Application application, string fileName)
		{
			this.application = application;
			Name = Path.GetFileName(fileName);
			SlideShowSettings = new SlideShowSettings((Presentation)this);
			foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
			{
				Slide slide = new Slide(Slides.Count + 1);
				foreach (string part in line.Split('|'))
					slide.Add(part);
				Slides.Add(slide);
			}
		}

		/// <summary>Writes SlideN.JPG, 720x540, with the text of each visible shape in its box.</summary>
		public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
		{
			Directory.CreateDirectory(FileName);
			foreach (Slide slide in Slides)
				using (Bitmap bitmap = new Bitmap(720, 540))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
					{
						g.Clear(Color.White);
						foreach (Shape shape in slide.Shapes)
							if (shape.Visible != MsoTriState.msoFalse)
								shape.DrawText(g, new RectangleF(shape.Left, shape.Top, shape.Width, shape.Height));
					}
					using (FileStream file = File.Create(Path.Combine(FileName, "Slide" + slide.SlideNumber + ".JPG")))
						bitmap.Save(file, ImageFormat.Jpeg);
				}
		}

		public void Close() { }
	}

	public class Presentation : _Presentation { }

	/// <summary>A list whose items are numbered from 1, like PowerPoint's collections.</summary>
	public class Collection<T> : List<T>
	{
		public new T this[int index]
		{
			get { return base[index - 1]; }
		}
	}

	public class Slide
	{
		public readonly int SlideNumber;
		public readonly Collection<Shape> Shapes = new Collection<Shape>();
		public readonly TimeLine TimeLine = new TimeLine();

		internal Slide(int number)
		{
			SlideNumber = number;
		}

		/// <summary>Adds one shape from its text, below the shapes already on the slide.</summary>
		internal void Add(string text)
		{
			Shape shape = new Shape();
			shape.Top = 36 + 72 * Shapes.Count;
			if (text.StartsWith("*"))
			{
				text = text.Substring(1);
				shape.AnimationSettings.Animate = MsoTriState.msoTrue;
				TimeLine.MainSequence.Add(new Effect(shape));
			}
			int link = text.LastIndexOf('>');
			int slide;
			if (link >= 0 && int.TryParse(text.Substring(link + 1), out slide))
			{
				text = text.Substring(0, link);
				shape.ActionSettings.Setting.Action = PpActionType.ppActionHyperlink;
				shape.ActionSettings.Setting.Hyperlink.SubAddress = "0," + slide + "," + text;
			}
			shape.TextFrame.TextRange.Text = text;
			shape.TextFrame.HasText = text.Length > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;
			Shapes.Add(shape);
		}
	}

	public class Shape
	{
		public string Name = "";
		public float Left = 36, Top, Width = 648, Height = 54, Rotation;
		public MsoTriState Visible = MsoTriState.msoTrue;
		public MsoTriState HasTextFrame = MsoTriState.msoTrue;
		public readonly TextFrame TextFrame = new TextFrame();
		public readonly AnimationSettings AnimationSettings = new AnimationSettings();
		public readonly ActionSettings ActionSettings = new ActionSettings();

		/// <summary>Writes a Width x Height image of the shape's text (PNG data) to the path.</summary>
		public void Export(string PathName, PpShapeFormat Filter, int ScaleWidth, int ScaleHeight, PpExportMode ExportMode)
		{
			using (Bitmap bitmap = new Bitmap(ScaleWidth, ScaleHeight))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					DrawText(g, new RectangleF(0, 0, ScaleWidth, ScaleHeight));
				}
				using (FileStream file = File.Create(PathName))
					bitmap.Save(file, ImageFormat.Png);
			}
		}

		internal void DrawText(Graphics g, RectangleF box)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(box.Height / 2, 1), GraphicsUnit.Pixel))
				g.DrawString(TextFrame.TextRange.Text, font, Brushes.Black, box);
		}
	}

	public class TextFrame
	{
		public MsoTriState HasText;
		public readonly TextRange TextRange = new TextRange();
	}

	public class TextRange
	{
		public string Text = "";
	}

	public class AnimationSettings
	{
		public MsoTriState Animate = MsoTriState.msoFalse;
	}

	public class ActionSettings
	{
		internal readonly ActionSetting Setting = new ActionSetting();

		public ActionSetting this[PpMouseActivation activation]
		{
			get { return Setting; }
		}
	}

	public class ActionSetting
	{
		public PpActionType Action = PpActionType.ppActionNone;
		public readonly Hyperlink Hyperlink = new Hyperlink();
	}

	public class Hyperlink
	{
		public string SubAddress;
	}

	public class TimeLine
	{
		public readonly Collection<Effect> MainSequence = new Collection<Effect>();
	}

	/// <summary>An entrance on a click: the only effect the text format can describe.</summary>
	public class Effect
	{
		public readonly Shape Shape;
		public readonly Timing Timing = new Timing();
		public readonly MsoTriState Exit = MsoTriState.msoFalse;

		internal Effect(Shape shape)
		{
			Shape = shape;
		}
	}

	public class Timing
	{
		public MsoAnimTriggerType TriggerType = MsoAnimTriggerType.msoAnimTriggerOnPageClick;
	}

	public class SlideShowSettings
	{
		readonly Presentation presentation;

		internal SlideShowSettings(Presentation presentation)
		{
			this.presentation = presentation;
		}

		/// <summary>Opens the show at slide 1.</summary>
		public void Run()
		{
			presentation.SlideShowWindow = new SlideShowWindow(presentation);
		}
	}

	public class SlideShowWindow
	{
		public readonly Presentation Presentation;
		public readonly SlideShowView View;

		internal SlideShowWindow(Presentation presentation)
		{
			Presentation = presentation;
			View = new SlideShowView(this);
		}
	}

	public class SlideShowView
	{
		readonly SlideShowWindow window;
		int position = 1;
		/// <summary>Click effects of the shown slide played so far.</summary>
		int clicks;

		internal SlideShowView(SlideShowWindow window)
		{
			this.window = window;
		}

		public int CurrentShowPosition
		{
			get { return position; }
		}

		/// <summary>Plays the slide's next click effect, or goes to the next slide.</summary>
		public void Next()
		{
			if (clicks < window.Presentation.Slides[position].TimeLine.MainSequence.Count)
				clicks++;
			else
				GotoSlide(position + 1, MsoTriState.msoFalse);
		}

		public void Previous()
		{
			GotoSlide(position - 1, MsoTriState.msoFalse);
		}

		/// <summary>Moves within 1..Count and raises SlideShowNextSlide (DispId 2013).</summary>
		public void GotoSlide(int Index, MsoTriState ResetSlide)
		{
			position = Math.Max(1, Math.Min(Index, window.Presentation.Slides.Count));
			clicks = 0;
			window.Presentation.application.Raise(2013, window);
		}

		/// <summary>Ends the show and raises SlideShowEnd (DispId 2014).</summary>
		public void Exit()
		{
			window.Presentation.SlideShowWindow = null;
			window.Presentation.application.Raise(2014, window.Presentation);
		}
	}

	/// <summary>Named by the WindowActivate event; this stand-in has no document windows.</summary>
	public class DocumentWindow { }
}
