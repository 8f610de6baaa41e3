using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
namespace SELMELIO.ZalreMex.View.UserControls;
public class TextBookToolBar : UserControl, IComponentConnector
{
	internal Grid gridBack;

	internal SELMELIO.Controls.ImageButton imgBtnGoBack;

	internal Button imgBtnSwitch;

	internal Button imgBtnYsSwitchLeft;

	internal Button imgBtnTransfor;

	internal Button imgBtnShare;

	internal Button imgBtnTool;

	internal SELMELIO.Controls.ImageButton imgBtnNewResource;

	internal Button imgBtnZoomin;

	internal Button imgBtnZoomout;

	internal Button imgBtnDoublePage;

	internal Button imgBtnFullScreen;

	internal Button imgBtnYsSwitchRight;

	internal Button imgBtnBookMenu;

	internal Popup switchPopup;

	internal Button imgBtnHotSwitch;

	internal Button imgBtnResSwitch;

	internal Popup ysSwitchPopupLeft;

	internal Button imgBtnLeftSwitch1;

	internal Button imgBtnLeftSwitch2;

	internal Button imgBtnLeftSwitch3;

	internal Button imgBtnLeftSwitch4;

	internal Button imgBtnLeftSwitch5;

	internal Button imgBtnLeftSwitch6;

	internal Popup ysSwitchPopupRight;

	internal Button imgBtnRightSwitch1;

	internal Button imgBtnRightSwitch2;

	internal Button imgBtnRightSwitch3;

	internal Button imgBtnRightSwitch4;

	internal Button imgBtnRightSwitch5;

	internal Button imgBtnRightSwitch6;

	internal Popup transforPopup;

	internal SELMELIO.ZalreMex.Controls.BadgeButton imgBtnSync;

	internal Button imgBtnInput;

	internal Button imgBtnOutput;

	private bool _contentLoaded;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TextBookToolBar()
	{
		cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.rKT9vAszR4qBA();
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
	{
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(46054), UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			gridBack = (Grid)target;
			break;
		case 2:
			imgBtnGoBack = (SELMELIO.Controls.ImageButton)target;
			break;
		case 3:
			imgBtnSwitch = (Button)target;
			break;
		case 4:
			imgBtnYsSwitchLeft = (Button)target;
			break;
		case 5:
			imgBtnTransfor = (Button)target;
			break;
		case 6:
			imgBtnShare = (Button)target;
			break;
		case 7:
			imgBtnTool = (Button)target;
			break;
		case 8:
			imgBtnNewResource = (SELMELIO.Controls.ImageButton)target;
			break;
		case 9:
			imgBtnZoomin = (Button)target;
			break;
		case 10:
			imgBtnZoomout = (Button)target;
			break;
		case 11:
			imgBtnDoublePage = (Button)target;
			break;
		case 12:
			imgBtnFullScreen = (Button)target;
			break;
		case 13:
			imgBtnYsSwitchRight = (Button)target;
			break;
		case 14:
			imgBtnBookMenu = (Button)target;
			break;
		case 15:
			switchPopup = (Popup)target;
			break;
		case 16:
			imgBtnHotSwitch = (Button)target;
			break;
		case 17:
			imgBtnResSwitch = (Button)target;
			break;
		case 18:
			ysSwitchPopupLeft = (Popup)target;
			break;
		case 19:
			imgBtnLeftSwitch1 = (Button)target;
			break;
		case 20:
			imgBtnLeftSwitch2 = (Button)target;
			break;
		case 21:
			imgBtnLeftSwitch3 = (Button)target;
			break;
		case 22:
			imgBtnLeftSwitch4 = (Button)target;
			break;
		case 23:
			imgBtnLeftSwitch5 = (Button)target;
			break;
		case 24:
			imgBtnLeftSwitch6 = (Button)target;
			break;
		case 25:
			ysSwitchPopupRight = (Popup)target;
			break;
		case 26:
			imgBtnRightSwitch1 = (Button)target;
			break;
		case 27:
			imgBtnRightSwitch2 = (Button)target;
			break;
		case 28:
			imgBtnRightSwitch3 = (Button)target;
			break;
		case 29:
			imgBtnRightSwitch4 = (Button)target;
			break;
		case 30:
			imgBtnRightSwitch5 = (Button)target;
			break;
		case 31:
			imgBtnRightSwitch6 = (Button)target;
			break;
		case 32:
			transforPopup = (Popup)target;
			break;
		case 33:
			imgBtnSync = (SELMELIO.ZalreMex.Controls.BadgeButton)target;
			break;
		case 34:
			imgBtnInput = (Button)target;
			break;
		case 35:
			imgBtnOutput = (Button)target;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}
}
