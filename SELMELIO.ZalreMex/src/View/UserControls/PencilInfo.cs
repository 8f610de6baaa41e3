/*
 * Holds a set of WPF Style objects and two BitmapImage objects as plain read-write properties,
 * each stored in its own private field with no validation or change notification. Nothing is
 * assigned on construction, so a property read before a caller sets it yields null. The class
 * keeps no other state, and its members do not call one another.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
namespace SELMELIO.ZalreMex.View.UserControls;
public class PencilInfo
{
	/// <summary>
	/// Three ellipse styles, numbered 3, 6 and 10, sit apart from the four arc styles; nothing here
	/// reads those numbers.
	/// </summary>
	private Style pencilMenuEllipse3Style;

	private Style pencilMenuEllipse6Style;

	private Style pencilMenuEllipse10Style;

	private Style pencilMenuArc1Style;

	private Style pencilMenuArc2Style;

	private Style pencilMenuArc3Style;

	private Style pencilMenuArc4Style;

	/// <summary>
	/// The two images are BitmapImage rather than Style, and each setter stores the caller's
	/// reference as is.
	/// </summary>
	private BitmapImage curveImageSource;

	private BitmapImage lineImageSource;

	/// <summary>
	/// The highlight arc styles parallel the four pencil arc styles but are separate fields, so
	/// setting one group never changes the other.
	/// </summary>
	private Style highlightMenuArc1Style;

	private Style highlightMenuArc2Style;

	private Style highlightMenuArc3Style;

	private Style highlightMenuArc4Style;

	/// <summary>
	/// Each property below is a direct pass-through: the getter returns the field and the setter
	/// overwrites it, accepting null.
	/// </summary>
	public Style PencilMenuEllipse3Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuEllipse3Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuEllipse3Style = value;
		}
	}

	public Style PencilMenuEllipse6Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuEllipse6Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuEllipse6Style = value;
		}
	}

	public Style PencilMenuEllipse10Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuEllipse10Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuEllipse10Style = value;
		}
	}

	public Style PencilMenuArc1Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuArc1Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuArc1Style = value;
		}
	}

	public Style PencilMenuArc2Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuArc2Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuArc2Style = value;
		}
	}

	public Style PencilMenuArc3Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuArc3Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuArc3Style = value;
		}
	}

	public Style PencilMenuArc4Style
	{
		[CompilerGenerated]
		get
		{
			return pencilMenuArc4Style;
		}
		[CompilerGenerated]
		set
		{
			pencilMenuArc4Style = value;
		}
	}

	public BitmapImage CurveImageSource
	{
		[CompilerGenerated]
		get
		{
			return curveImageSource;
		}
		[CompilerGenerated]
		set
		{
			curveImageSource = value;
		}
	}

	public BitmapImage LineImageSource
	{
		[CompilerGenerated]
		get
		{
			return lineImageSource;
		}
		[CompilerGenerated]
		set
		{
			lineImageSource = value;
		}
	}

	public Style HighlightMenuArc1Style
	{
		[CompilerGenerated]
		get
		{
			return highlightMenuArc1Style;
		}
		[CompilerGenerated]
		set
		{
			highlightMenuArc1Style = value;
		}
	}

	public Style HighlightMenuArc2Style
	{
		[CompilerGenerated]
		get
		{
			return highlightMenuArc2Style;
		}
		[CompilerGenerated]
		set
		{
			highlightMenuArc2Style = value;
		}
	}

	public Style HighlightMenuArc3Style
	{
		[CompilerGenerated]
		get
		{
			return highlightMenuArc3Style;
		}
		[CompilerGenerated]
		set
		{
			highlightMenuArc3Style = value;
		}
	}

	public Style HighlightMenuArc4Style
	{
		[CompilerGenerated]
		get
		{
			return highlightMenuArc4Style;
		}
		[CompilerGenerated]
		set
		{
			highlightMenuArc4Style = value;
		}
	}

	/// <summary>
	/// NoInlining keeps the JIT from inlining this constructor into its callers.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PencilInfo()
	{
		// This static call is the constructor's only step and assigns none of the fields.
		cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.rKT9vAszR4qBA();
	}
}
