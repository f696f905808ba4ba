/*
 * Smaller plug-in contracts. Configuration members take string arrays and are told when
 * configuration ends, and the application raises lifetime events. Child windows can be positioned
 * and destroyed. Property pages copy an edited object to and from their controls and validate it.
 * Editor extenders open sessions that return property pages and close with an ok flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Solrovan.Plugins
{
	public interface IConfigMember : IConfigPart
	{
		bool ProcessConfig(string[] strings);
	}
	public interface IConfigPart
	{
		void ConfigFinished();
	}

	public interface IApplicationLifetimeEvents
	{
		event Action ConfigFinished;
		event Action ApplicationShutdownBegins;
		event Action ApplicationShutdown;
	}

	public interface IExporting
	{
		void Export();
	}

	public interface IWindow
	{
		bool CreateChildWnd(object parent_window);
		void SetWindowPosSize(int x, int y, int cx, int cy);
		void DestroyWindow();
	}

	public interface IPropertyWnd : IWindow
	{
		string PageId { get; }
		string PageName { get; }

		bool GuiToObject(object object_to_edit);
		void ObjectToGui(object object_to_edit);
		bool ValidateObject(object object_to_edit);
	}

	public interface IEditorExtender
	{
		IEditorSession ExtendEditor(object object_to_edit, object editor);
	}

	public interface IEditorSession
	{
		List<IPropertyWnd> Extend();
		void Close(bool ok);
	}
}
