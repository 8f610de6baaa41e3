using SELMELIO.Logs;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.ViewModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Baml2006;
using System.Windows.Markup;
using System.Windows.Shapes;
using SELMELIO.ZaldeNix;
namespace SELMELIO.ZalreMex.View.UserControls;
public class ToolControl : UserControl, IComponentConnector, IStyleConnector
{
	private ToolControlViewModel mToolControlVM;

	private OpenApplyTool openApplyToolCallBack;

	internal ListBox lstTool;

	private bool _contentLoaded;

	public ObservableCollection<AppToolsModel> LstMyTools
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return mToolControlVM.LstMyTools;
		}
	}

	public OpenApplyTool OpenApplyToolCallBack
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return openApplyToolCallBack;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			openApplyToolCallBack = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ToolControl()
	{
		cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.rKT9vAszR4qBA();
		mToolControlVM = new ToolControlViewModel();
		InitializeComponent();
		base.DataContext = mToolControlVM;
		mToolControlVM.Init();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetMyToolsData(string userid, string xd, string xk)
	{
		try
		{
			mToolControlVM.GetMyTools(userid, xd, xk);
		}
		catch (Exception arg)
		{
			LogHelper.Instance.Error(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(46184) + arg);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
		if (image != null && image.Tag != null)
		{
			OpenTools(image.Tag.ToString());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Rectangle_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		System.Windows.Shapes.Rectangle rectangle = sender as System.Windows.Shapes.Rectangle;
		if (rectangle != null && rectangle.Tag != null)
		{
			OpenTools(rectangle.Tag.ToString());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OpenTools(string applyId)
	{
		var appToolsModel = LstMyTools.Where((AppToolsModel t) => t.ApplyId == applyId).FirstOrDefault();
		if (appToolsModel == null)
		{
			LogHelper.Instance.Error(string.Format(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(46212), applyId));
			return;
		}
		string applyToolPath = UtilityHelper.GetApplyToolPath(applyId);
		string text = applyId;
		if (!(text == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(13326)))
		{
			if (!(text == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(13338)))
			{
				return;
			}
		}
		else
		{
			OpenApplyToolCallBack?.Invoke(applyId, System.IO.Path.Combine(applyToolPath, appToolsModel.StartUrl));
			return;
		}
		OpenApplyToolCallBack?.Invoke(applyId, "");
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocator = new Uri(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(46258), UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		if (connectionId == 1)
		{
			lstTool = (ListBox)target;
		}
		else
		{
			_contentLoaded = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerNonUserCode]
	void IStyleConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 2:
			((System.Windows.Shapes.Rectangle)target).PreviewMouseLeftButtonDown += Rectangle_PreviewMouseLeftButtonDown;
			break;
		case 3:
			((System.Windows.Controls.Image)target).PreviewMouseLeftButtonDown += Image_PreviewMouseLeftButtonDown;
			break;
		}
	}
}
