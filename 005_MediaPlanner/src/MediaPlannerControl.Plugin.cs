/*
 * Hosts the media planner control as a plugin. The host calls CreateChildWnd or Initialize to
 * check the user and connection string, build the data accessor, compare database and component
 * versions, restore layout and attach to the parent window. ReInitialize, ChangeUser,
 * CanDestroyWindow and DestroyWindow each first go through TryResolveEditingData, which saves
 * layout and asks about unsaved open media plan editors. Assigning DataAccessor reloads settings
 * and raises DataAccessorChanged, and assigning UserId raises UserChanged. The rest handles the
 * trailer grid's play, delete-with-renumbering and edit actions, settings-gated logbook writes,
 * per-object shortcuts dispatched by key code, and USER_CHANGED events from the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;

using SourceGrid.Cells;

using NetHelpers.Localized;
using Solrovan.Helpers;

using MediaPlanner.Utilities;
using MediaPlanner.ObjectModel;
using MediaPlanner.DataAccess;
using MediaPlanner.Reports;
using MediaPlanner.Forms;


namespace MediaPlanner
{
	public partial class MediaPlannerControl : UserControl, IDisposable, Solrovan.Plugins.IBasePlugin, Solrovan.Plugins.IWindowPlugin, Solrovan.Plugins.IWindow, Solrovan.Plugins.IConfigMember, Solrovan.Plugins.IConfigPart, Solrovan.Events.IEventEndPoint
	{
		#region Form's events

		/// <summary>
		/// Enables play only for a selected trailer whose spot type is not a sponsoring spot; with
		/// nothing selected the button keeps whatever state it already had.
		/// </summary>
		private void UpdatePlayBtnState()
		{
			Phonogram phonogram = GetSelectedTrailer();
			if(phonogram == null)
				return;

			playTrailerBtn.Enabled = 
				phonogram.Type.SpotType != SpotType.SponsoringSpot;
		}
		
		private void trailersGrid_SelectionChanged(object sender, EventArgs e)
		{
			UpdateTrailersGridSelection();
		}

		private void trailersGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// Only unmodified keys are handled; Ctrl, Alt or Shift combinations and any other key
			// code are left to the grid.
			if(!e.Control && !e.Alt && !e.Shift)
			{
				switch(e.KeyValue)
				{
					case 36: //VK_HOME
						SetCurrentGridRow(trailersGrid, 0);
						return;
					case 35: //VK_END
						SetCurrentGridRow(trailersGrid, trailersGrid.Rows.Count);
						return;
					case 45: //VK_INSERT
						addTrailerBtn.ShowDropDown();
						return;
					case 46: //VK_DELETE
						// Delete and Return reuse the button handlers with null sender and
						// arguments, so those handlers must never read their parameters.
						deleteTrailerBtn_Click(null, null);
						return;
					case 13: //VK_RETURN
						editTrailerBtn_Click(null, null);
						return;
				}
			}
		}

		private void trailersGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Edits the currently selected trailer; the clicked cell's row index in the event
			// arguments is ignored.
			editTrailerBtn_Click(null, null);
		}

		private void playTrailerBtn_Click(object sender, EventArgs e)
		{
			Phonogram phonogram = GetSelectedTrailer();
			if(phonogram == null)
				return;
			// First pass: if any external inner phonogram is flagged as removed, nothing is played
			// at all. Items that are not ExternalPhonogram are skipped here and in the next loop.
			foreach (var t in phonogram.InnerPhonograms.Items)
			{
				var p1 = t as ExternalPhonogram;
			    if (p1 == null) continue;
			    if (p1.RemovedFlag)
			    {
			        MessageBox.Show(Properties.Resources.Str_PhonogramDeleted,
			                        Properties.Resources.Str_Warning);
			        return;
			    }
			}

		    // Second pass plays each external inner phonogram in order, but stops at the first
		    // missing file, so earlier items have already been sent to the player by then.
		    foreach (var p in phonogram.InnerPhonograms.Items)
		    {
		        var p1 = p as ExternalPhonogram;

                if (p1 == null)
		            continue;

                // A null file name becomes an empty string, which File.Exists reports as absent,
                // so it ends in the missing-spot warning.
                string fileName = p1.FileName == null ? string.Empty : p1.FileName.Trim();
                if(!System.IO.File.Exists(fileName))
                {
                    MessageBox.Show(Properties.Resources.Str_SpotNotExist, Properties.Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
		        // The host callback receives this control's window handle as a 32-bit int and the
		        // phonogram id.
		        component.CallbackTable.PlayTrailer(Handle.ToInt32(), p1.Id);
		    }
		}

		/// <summary>
		/// Deletes the selected trailer and keeps sibling plan numbers gap-free: siblings with a
		/// higher number each drop by one. Example: deleting number 3 out of 1..5 turns 4 and 5
		/// into 3 and 4.
		/// </summary>
		private void deleteTrailerBtn_Click(object sender, EventArgs e)
		{
		    var phonogram = GetSelectedTrailer();
			if(phonogram != null)
			{
				// A phonogram still in use is refused before the confirmation dialog is shown.
				if(component.DataAccessor.CheckPhonogramInUse(phonogram))
				{
					MessageBox.Show(Properties.Resources.Str_PhonogramIsInUse, "",
									MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return;
				}

				DialogResult result = MessageBox.Show(Properties.Resources.Str_PhonogramRemoveConfirmation,
					Properties.Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if(result == DialogResult.Yes)
				{
					List<Phonogram> phonograms = new List<Phonogram>();
					// Siblings are the media plan's phonograms, or else the covenantee's
					// phonograms that belong to no media plan; with neither, the list stays empty
					// and only the selected phonogram is deleted.
					if(phonogram.MediaPlan != null)
						phonograms.AddRange(phonogram.MediaPlan.Phonograms);
					else if(phonogram.Covenantee != null)
					{
						List<Phonogram> contractorPhonograms = 
							component.DataAccessor.GetPhonograms(phonogram.Covenantee.Id);
                        foreach(Phonogram contractorPhonogram in contractorPhonograms)
						{
							if(contractorPhonogram.MediaPlan == null)
								phonograms.Add(contractorPhonogram);
						}
					}
					// Every sibling that would be renumbered is checked before the next loop
					// changes any, so a refusal leaves all numbers untouched.
					foreach(Phonogram ph in phonograms)
					{
						if(ph.PlanNumber > phonogram.PlanNumber)
						{
							if(component.DataAccessor.CheckPhonogramInUse(ph))
							{	
								MessageBox.Show(Properties.Resources.Str_PhonogramIsInUseDontChangeNumber, 
									  "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								return;
							}
						}
					}
					// The selected phonogram itself is never renumbered, since its number is not
					// greater than its own.
					foreach(Phonogram ph in phonograms)
					{
						if(ph.PlanNumber > phonogram.PlanNumber)
						{
							ph.PlanNumber--;
							component.DataAccessor.UpdatePhonogram(ph);
						}
					}
					// The plan is captured before deletion so its phonogram list can be reloaded
					// afterwards.
					MediaPlan mediaPlan = phonogram.MediaPlan;
					component.DataAccessor.DeletePhonogram(phonogram);
					if(mediaPlan != null)
					{
						mediaPlan.ReloadPhonograms();
					}
					UpdateTrailersGrid();
				}
			}
		}


		private void editTrailerBtn_Click(object sender, EventArgs e)
		{
			var phonogram = GetSelectedTrailer();
		    if(phonogram == null)
                return;
            // Nothing is saved if the edit dialog returns false; on success durations are updated
            // across phonograms before this phonogram is written and the grid refreshed.
            if (!PhonogramInput.Edit(component, phonogram, this)) return;
		    component.DataAccessor.UpdatePhonogramsDuration();
		    component.DataAccessor.UpdatePhonogram(phonogram);
		    UpdateTrailersGrid(); 
		}

		#endregion

		public string PathToSaveReports { get; set; }

		#region Дополнительные свойства

		public MediaPlanner.ObjectModel.ExternalEngine CallbackTable
		{
			get
			{
				return this.callbackTable;
			}
		}

		public ExternalSettings SettingsNode
		{
			get
			{
				return this.settingsNode;
			}
		}

		/// <summary>
		/// Объект класса для доступа к данным
		/// </summary>
		public MediaPlanDBAccessor DataAccessor
		{
			get
			{
				return dataAccessor;
			}
			// The only path for adopting a new accessor: null throws, and if CheckConnection
			// throws the field keeps its previous accessor; otherwise settings are reloaded
			// through OnDataAccessorChange.
			private set
			{
				if(value == null)
					throw new ArgumentNullException("value");
				value.CheckConnection();
				dataAccessor = value;
				OnDataAccessorChange(EventArgs.Empty);
			}
		}

		private int UserId
		{
			get { return userId; }
			// UserChanged is raised on every assignment, even when the value is unchanged.
			set { userId = value; OnUserChange(EventArgs.Empty); }
		}

		public int LogginUserId
		{
			// Read-only public view of the private UserId.
			get { return UserId; }
		}

		/// <summary>
		/// Объект класса с параметрами конфигурации
		/// </summary>
		public MediaPlannerComponentSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
			}
		}
        public List<SpotShowType> SpotShowTypes
        {
            get { return spotShowTypes; }
            set { spotShowTypes = value; }
        }
		#endregion

		#region События формы

        public event EventHandler DataAccessorChanged;

        public event EventHandler UserChanged;

		#endregion

		#region IWindowPlugin members

		/// <summary>
		/// Инициализация общего доступа компонента к данным
		/// </summary>
		/// <param name="dbConnectionString">Строка подключения к БД</param>
		public bool Initialize(object parentWnd, string dbConnectionString, int userId, int culture)
		{
			// An empty connection string is reported to the host and the user, and Initialize
			// returns false before controls or the accessor are created.
			if(string.IsNullOrEmpty(dbConnectionString))
			{
                callbackTable.SendMessage((int)Utilities.ReportType.Error,
                    Properties.Resources.Str_EmptyDbConnection);

                MessageBox.Show(
                        Properties.Resources.Str_EmptyDbConnection,
                        Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
			}
            // Controls are built only while components is still null, so a repeated Initialize
            // does not rebuild them.
            if (components == null)
            {
                InitCtrls();
            }
            try
            {
                // Any exception in this block, connection failures included, is reported through
                // SendException and makes Initialize return false.
                UserId = userId;
                DataAccessor = new MediaPlanDBAccessor(this, dbConnectionString);

                syncContext = new SyncContext(this);
                syncContext.OnSyncEventsAppear += OnSyncEventsAppear;
                int actualDbVersion = DataAccessor.GetActualDbVersion();
                // The database must be at least ComponentDbActualVersion; an older one aborts with
                // a message naming both versions. Example: a database at 219 against 220 fails,
                // while 220 or higher passes.
                if (ComponentDbActualVersion > actualDbVersion)
                {
                    string lastResult= string.Format(
                                       Properties.Resources.Str_CheckMdbMpUpdate,
                                       actualDbVersion,
                                       ComponentDbActualVersion);
                    callbackTable.SendMessage((int)Utilities.ReportType.Error, lastResult);
                    
                    MessageBox.Show(lastResult,
                        Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Default spot types are set up only after the version check has passed.
                DataAccessor.SetDefaultSpotTypes();
                LoadLayout();

                // The viewing-grids menu item is shown only when the license check returns a
                // nonzero value.
                viewingGridsToolStripMenuItem.Visible = Solrovan.Sys.Configuration.CheckLicense("MP_COMMERCIAL_SCHED") != 0;
                // A user id of zero or less leaves the whole control disabled.
                Enabled = userId > 0;
                Solrovan.Unisex.WindowRelator.SetParent(this, parentWnd);
                //Если время для обновления даты последнего планирования не установлено
                if (settings.LastClosedDay == DateTime.MinValue)
                {
                    // Saved at once so the next load finds a set date instead of
                    // DateTime.MinValue.
                    settings.LastClosedDay = DateTime.Now;
                    settings.Save(dataAccessor, SettingsNode);
                }
				// The login name is read from the host's current user only for positive ids;
				// otherwise it is left empty.
				WriteLog(String.Format("@ Login user @ User={0}({1})", userId, (userId > 0 ? Solrovan.Sys.Administration.CurrentUser.Login : "")), Actions.LoginUser);
			}
            catch(Exception ex)
            {
                SendException("Component initialization error", ex);
                return false;
            }
			
			// These steps run outside the try block, so their exceptions reach the caller instead
			// of being reported.
			DataAccessor.SetDefaultPayments();
			UpdateAttributes();
			CreateReportsIfNotExists();
			// The Reports menu was built on Load, before a new database had its templates.
			UpdateReports();
			return true;
		}
		#endregion
		#region IBaseModulePlugin Members
		/// <summary>
		/// Replaces user and accessor only after open editors are resolved; unlike Initialize it
		/// skips the version check, layout load and parent attachment. Returns false if the user
		/// cancels, a form refuses to close, or the accessor fails.
		/// </summary>
		public bool ReInitialize(string dbConnectionString, int userId)
		{
			if(TryResolveEditingData(Handle))
            {   
                try
                {
                    UserId = userId;
                    DataAccessor = new MediaPlanDBAccessor(this, dbConnectionString);
                    Enabled = userId > 0;
                }
                catch(Exception ex)
                {
                    SendException("Component re-initialization error", ex);
                    return false;
                }
				MessageBox.Show("Component re-initialized");
				return true;
			}
			return false;
		}

		public bool ChangeUser(int userId)
		{
           // Clears the accessor's covenantee, user, tariff scale and media plan caches so nothing
           // loaded for the previous user is reused; the accessor itself is kept.
           if(TryResolveEditingData(Handle))
            {
                    dataAccessor.ClearCovenanteeCache();
                    dataAccessor.ClearUsersCache();
                    dataAccessor.ClearTatiffScaleCache();
                    dataAccessor.ClearMediaPlanCache();
                    UserId = userId;
                    Enabled = userId > 0;
					WriteLog(String.Format("@ Change logged user @ User={0}({1})", userId, (userId > 0 ? Solrovan.Sys.Administration.CurrentUser.Login : "")), Actions.ChangeUser);
                    MessageBox.Show("User changed!");
                    return true;
            }
			return false;
		}

		/// <summary>
		/// Must run before Shutdown or EventEndPointName is used. The cast throws
		/// InvalidCastException if the site does not implement IPluginSitePersist. Only
		/// USER_CHANGED is subscribed.
		/// </summary>
		public void SetSite(Solrovan.Plugins.IPluginSite environment)
		{
            PluginSite = environment;
			settingsNode.SetIValueContainer((Solrovan.Plugins.IPluginSitePersist)environment);
            //перевести dll-библиотеку в главный поток-GUI потоком
            EventSubscription = Solrovan.Events.EventManager.Connect(this, "MAIN_THREAD");
            EventSubscription.Subscribe("USER_CHANGED", null, null);
		}

        public void Shutdown()
        {
            // Expects SetSite to have run, since EventSubscription is otherwise null.
            EventSubscription.Disconnect();
            EventSubscription = null;
            PluginSite = null;
        }
		#endregion

		#region IWindowPlugin Members


		public bool CreateChildWnd(object parent_window)
		{
			// Without a logged-in host user the window is not created; otherwise Initialize gets
			// the host's MDB connection string, the user's DbId and the current culture.
			if(Solrovan.Sys.Administration.CurrentUser == null)
			{
			    callbackTable.SendMessage((int)Utilities.ReportType.Error,
			        Properties.Resources.Str_NotUsers);

				MessageBox.Show(
                        Properties.Resources.Str_NotUsers,
                        Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Information);

                return false;
			}
            return Initialize(parent_window, Solrovan.Sys.MdbEngine.GetDbConnectionString(Solrovan.Sys.DB_STR_TYPE.DB_STR_TYPE_MDB),
            Solrovan.Sys.Administration.CurrentUser.DbId, Solrovan.Sys.Configuration.GetCurrentCulture());		
		}

		public void SetWindowPosSize(int x, int y, int cx, int cy)
		{
			SetBounds(x, y, cx, cy);
		}

		public bool CanDestroyWindow()
		{
			// Saves layout as a side effect and allows closing only once open editors are
			// resolved.
			return TryResolveEditingData(Handle);
		}

		/// <summary>
		/// закрытие компонента
		/// </summary>
		public void DestroyWindow()
		{
			// If the user cancels or a form refuses to close, the window is left alive and nothing
			// is disposed.
			if(TryResolveEditingData(Handle))
			{
				if (gridSettings != null)
					gridSettings.Dispose();
				Dispose();
			}
		}

		#endregion

		#region IConfigPart members

		public bool ProcessConfig(string[] strings)
		{
			// No configuration line is handled; every call returns false.
			return false;
		}

        public void ConfigFinished()
        {
        }
		#endregion

		#region EndPoint Members

		/// <summary>
		/// Имя конечной точки системы событий
		/// </summary>
		public string EventEndPointName
		{
			// Requires SetSite to have stored a site.
			get { return PluginSite.UniqueId; }
		}
		/// <summary>
		/// Приписка к семейству событий
		/// </summary>
		/// <param name="evt"></param>
		/// <returns></returns>
		public bool OnAcceptEvent(Solrovan.Events.IEvent evt) { return true; }

		/// <summary>
		/// Отработка события 
		/// </summary>
		/// <param name="evt"></param>
		/// <returns></returns>
		public Solrovan.Events.IEvent OnEvent(Solrovan.Events.IEvent evt)
		{
            // Only USER_CHANGED is acted on, and null is returned as no reply event for every
            // type.
            if (evt.Type == "USER_CHANGED")
            {
                //если текущий пользователь не соответствует залогированному
                if (UserId != Solrovan.Sys.Administration.CurrentUser.DbId)
                {
                    // ChangeUser can still be declined by the user while editors are open, leaving
                    // the previous user logged in.
                    ChangeUser(Solrovan.Sys.Administration.CurrentUser.DbId);
                }
            }
			return null;
		}

		#endregion

		#region IDisposable members
		/// <summary>
		/// Expects Initialize to have created syncContext and dataAccessor. Order: stop and dispose
		/// the timer around the sync context, dispose accessor and checker, detach binding-source
		/// handlers, then notify the host.
		/// </summary>
		public void Dispose()
		{
			if (mpStateTimer.Enabled)
				mpStateTimer.Stop();
            
            syncContext.Dispose();

            mpStateTimer.Dispose();
            dataAccessor.Dispose();
            if (CChecker != null)
                CChecker.Dispose();
			
			bindingSourceAccounts.DataSourceChanged -= ChangeVisibleColumnsOnDataSourceChanged;
			bindingSourcePayments.DataSourceChanged -= ChangeVisibleColumnsOnDataSourceChanged;
			bindingSourceMediaPlans.DataSourceChanged -= ChangeVisibleColumnsOnDataSourceChanged;
			bindingSourceCovenantees.DataSourceChanged -= ChangeVisibleColumnsOnDataSourceChanged;
			callbackTable.SendMessage((int)(Utilities.ReportType.GuiLogger), "Component destroyed");
		}
		#endregion

		#region IControlPlugin members
		public IntPtr GetControlHandle()
		{
			return Handle;
		}
		#endregion

		#region IModuleInformation members

        /// <summary>
        /// Информация о текущем пользователе
        /// </summary>
        /// <returns></returns>
        public User GetCurrentUser()
        {
            // Fetches the user record for the current UserId through the accessor.
            return dataAccessor.GetUser(UserId);
        }

		public string GetVersion()
		{
			// Reports the executing assembly's version string.
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			
			return version.ToString();
		}
		#endregion

		#region ISpecifiableGuiPlugin members
		public void SetSize(int width, int height)
		{
			this.Size = new Size(width, height);
		}
		#endregion

		#region qMessages

		public void SendMessage(ReportType importance, string message)
		{
			// Converts the enum to int and delegates to the int overload.
			SendMessage((int)importance, message);
		}

		public void SendMessage(int importance, string message)
		{
		    // Logs first, then forwards to the host; any exception from either step is swallowed
		    // so reporting never throws to the caller.
		    try
		    {
		        WriteLog(String.Format("@ Debug message @ {0}", message), Actions.DebugMessage);
		        callbackTable.SendMessage(importance, message);
		    }
		    catch (Exception)
		    {
		    }
		}

		private void SendException(string message, Exception exception)
		{
			// Produces "prefix: exception message", a newline, then the stack trace, e.g.
			// "Component initialization error: <message>\n<trace>".
			SendMessage((int)Utilities.ReportType.Error, 
				String.Format(message + ": {0}\n{1}", exception.Message, exception.StackTrace));
		}

		#endregion

        /// <summary>
        /// Получение таблицы для указанной сети
        /// </summary>
        /// <param name="network">Рекламная сеть</param>
        /// <returns></returns>
		public MediaGrid GetMediaGrid(Network network)
		{
			MediaGrid grid;
			// Creates one MediaGrid per network on first request and returns the cached instance
			// afterwards; the key match uses Network's equality.
			if(!grids.TryGetValue(network, out grid))
			{
				grid = new MediaGrid(this, network);
				grids[network] = grid;
			}
			return grid;
		}

		/// <summary>
		/// The open media plan editors, whose unsaved changes closing asks about.
		/// </summary>
		private IEnumerable<IEditForm> OpenedForms
		{
			get
			{
				// Lazy: each stored form is cast to IEditForm only as the caller enumerates.
				foreach (object form in openedMediaPlanForms.Values)
					yield return (IEditForm)form;
			}
		}

		private bool TryResolveEditingData(IntPtr parentWindowHandle)
		{
			List<IEditForm> formsCopy = new List<IEditForm>(OpenedForms); // Создаем копию, потому что могут закрываться формы.
			bool closeComponent = true;

			// Layout is saved on every call, even when the user then cancels.
			SaveLayout();

			if(formsCopy.Count > 0)
			{
				DialogResult dlgResult;

				using(SaveChangesDialog dialog = new SaveChangesDialog())
				{
					dialog.Text = "Media Planner";
					dialog.Question = Properties.Resources.Str_SaveDataChangesQuestion;
					dialog.DataSource = formsCopy;
					dialog.ItemDisplayMember = "Text";
					// Wrapping the host's parent handle makes the host window the owner of the
					// modal dialog.
					NativeWindow wrapperWnd = new NativeWindow();
					wrapperWnd.AssignHandle(parentWindowHandle);
					dlgResult = dialog.ShowDialog(wrapperWnd);
				}

				// Cancel keeps the component open; Yes closes forms with saving and any other
				// result closes them without saving.
				if(dlgResult == DialogResult.Cancel)
					closeComponent = false;
				else
				{
					bool tryToSaveChanges = dlgResult == DialogResult.Yes;
					try
					{
						foreach(IEditForm form in formsCopy)
						{
							// Stops at the first form that refuses to close; forms before it in
							// the copy are already closed.
							if(!form.Close(tryToSaveChanges))
							{
								closeComponent = false;
								break;
							}
						}
					}
					catch(Exception ex)
					{
						SendException("Error while closing child form", ex);
						// An exception while closing forms keeps the component open and returns
						// false.
						return false;
					}
				}
			}

			return closeComponent;
		}

		private void OnDataAccessorChange(EventArgs e)
		{
			// Settings are reloaded from the new accessor before subscribers are notified, so
			// handlers see the new settings.
			settings = MediaPlannerComponentSettings.Load(DataAccessor, SettingsNode);
		    if (DataAccessorChanged != null)
                DataAccessorChanged(this, e);
		}

		private void OnUserChange(EventArgs e)
		{
		    if (UserChanged != null)
                UserChanged(this, e);
		}

        public string ComponentName
        {
            get { return "MediaPlannerComponent"; }
        }

        public int ComponentDbActualVersion
        {
            // Lowest database version this component accepts, checked in Initialize.
            get { return 220; }
        }

        public decimal VatCoeff
        {
            get
            {
                // VatValue is a percentage: 20 gives 0.2; with VAT disabled the coefficient is 0.
                if (Settings.VatEnabled)
                    return Convert.ToDecimal(Settings.VatValue * 0.01f);
                return 0m;
            }
        }

        #region Permission methods for access rights for GUI elements

        /// <summary>
        /// Индивидуальная проверка прав доступа тихая = без сообщений
        /// </summary>
        /// <param name="permission">Проверяемое право</param>
        /// <returns>наличие соответствующего права</returns>
        internal bool CheckPermission(Solrovan.Sys.RIGHTS permission, bool isInform = false)
        {
          // isInform set to true suppresses the message box; the result is the same either way.
          bool hasPermission = CallbackTable.GetPermission((int)permission);
          if (!hasPermission && !isInform)
             MessageBox.Show(Properties.Resources.Str_NoPermission, "",
                 MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return hasPermission;
        }

        /// <summary>
        /// Индивидуальная проверка прав доступа тихая = без сообщений
        /// </summary>
        /// <param name="permission"></param>
        /// <param name="additionMsg"></param>
        /// <returns></returns>
        internal bool CheckPermission(Solrovan.Sys.RIGHTS permission, bool silent, string additionMsg)
        {
          bool hasPermission = CallbackTable.GetPermission((int)permission);
          // The shown message appends additionMsg after the standard no-permission text and a
          // period.
          if ( !hasPermission && !silent)
             MessageBox.Show(string.Format("{0}. {1}", Properties.Resources.Str_NoPermission, additionMsg), "",
                     MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return hasPermission;
        }
        #endregion
        
        /// <summary>
        /// Имена тех колонок, которые отображаются в grid'е "Организации"
        /// </summary>
        private string[] ContractorColumns = new string[]
			{"covenanteeNameColumn", "responsibleManagerColumn", "covenanteeContactsColumn", "InsertionTime", "ModificationTime", "Organization1", "Organization2", "Organization3"};
        private System.Collections.Specialized.ListDictionary covenanteeFormsDictionary = new System.Collections.Specialized.ListDictionary();

        /// <summary>
        /// Имена тех колонок, которые отображаются в grid'е "Плановики"
        /// </summary>
        private string[] MediaplanGridColumns = new string[] {
            "mediaplanNameColumn", "MediaplanType", "dateBeginColumn", "dateEndColumn", "dateModificationColumn",
            "mediaPlanFrequencyColumn", "mediaPlanStatusColumn", "mediaPlanCostColumn",
            "ReleasedCost", "User", "Balance", "PaymentWay"};

		/// <summary>
		/// Created with the control, so host messaging is usable before Initialize.
		/// </summary>
		private ExternalEngine callbackTable = new ExternalEngine();
        private ExternalSettings settingsNode = new ExternalSettings();
		/// <summary>
		/// Cache behind GetMediaGrid, one grid per network.
		/// </summary>
		private Dictionary<Network, MediaGrid> grids = new Dictionary<Network, MediaGrid>();
	    private Timer mpStateTimer = new Timer();
        /// <summary>
        /// Shortcut copies bound to specific object ids by CreateShortcutEvent and matched by key
        /// code in CallShortcutEvent.
        /// </summary>
        private List<MpShortcut> ShortCutsEvent = new List<MpShortcut>();

        private List<SpotShowType> spotShowTypes = new List<SpotShowType>();

		public MediaPlannerControl()
        {
            // Points the shared component field at this control, so code such as
            // PhonogramInput.Edit and ReportHelper receives this instance.
            component = this;
        }

        #region Перенесено из ToolsForm (чтобы еще немного развязать компиненту)

        public void OpenMediaPlan(MediaPlan mediaPlan)
        {
            // Phonograms are reloaded before the form is shown, under an hourglass cursor.
            using (new HourGlassCursor())
            {
                mediaPlan.ReloadPhonograms();
                ShowMediaPlanForm(mediaPlan);
                RefreshMediaPlanToolbarButtons();

            }
        }

        public void GenerateReport(ReportTemplate template)
        {
            // Report types without registered parameters are ignored silently.
            if(!reports.ContainsKey(template.ReportType))
                return;
            IReportParams reportParams = reports[template.ReportType];
            // Дополнительно помещаем на бланк параметров выбранное расписание, если находимся на одном из разделов отдела планирования
            if(reportParams is ScheduleReportForm)
            {
                ScheduleReportForm paramsForm = (ScheduleReportForm)reportParams;
                MediaPlan mediaPlan = GetSelectedMediaPlan();
                if(mediaPlan != null)
                    paramsForm.SelectedSchedule = mediaPlan.Schedule;
                // The period runs from three days before today to four days after; today the 10th
                // gives the 7th to the 14th.
                DateTime yesterday = DateTime.Today.AddDays(-3);
                paramsForm.SelectPeriod(yesterday, yesterday.AddDays(7));
            }
            // Only custom reports receive the template name; every other type gets an empty
            // string.
            ReportHelper.CallReport(component, template.ReportType,
				reportParams, template.ReportType == ObjectModel.ReportTypes.CustomReport ? template.Name : string.Empty, true);
        }

		public static void SetCurrentGridRow(System.Windows.Forms.DataGrid grid, int row)
		{
			// Setting the binding manager's position moves the current row; the three overloads
			// differ only in grid type.
			grid.BindingContext[grid.DataSource, grid.DataMember].Position = row;
		}

        public static void SetCurrentGridRow(System.Windows.Forms.DataGridView grid, int row)
        {
            grid.BindingContext[grid.DataSource, grid.DataMember].Position = row;
        }

        public static void SetCurrentGridRow(storm.controls.DataGridViewEx grid, int row)
        {
            grid.BindingContext[grid.DataSource, grid.DataMember].Position = row;
        }
        
		#endregion

        #region Logbook methods

        /// <summary>
        /// Записать event в файл логов
        /// </summary>
        /// <param name="log">Записываемый текст</param>
        /// <param name="action">Действие которое нужно записать в файл</param>
        public void WriteLog(string log, Actions action)
        {
            // With the logbook disabled nothing is checked or written.
            if (!settings.LogbookEnableCheck)
                return;

            // A missing log folder is replaced with the application folder and then reported. The
            // replacement is kept in settings for later calls.
            if (!System.IO.Directory.Exists(settings.LogbookPath))
            {
                var missingPath = settings.LogbookPath;
                settings.LogbookPath = AppDomain.CurrentDomain.BaseDirectory;
                SendMessage((int) ReportType.Error,
                    string.Format(Properties.Resources.Str_PathIsNotExist, missingPath));
            }

            // The settings' actions are copied into a list so Find can use the predicate of a
            // LogbookAction built for this action; unconfigured actions are not logged.
            var actionsList = new List<LogbookAction>(settings.LogbookActions.ToArray());
            LogbookAction logAction = actionsList.Find(new LogbookAction(action, true).ActionPredicate);

            if (logAction == null)
                return;

            // A new writer is created for each call with the action and the folder in effect.
            var logWriter = new LogWriter(logAction, settings.LogbookPath);
            logWriter.WriteLog(log);
        }

        #endregion

        #region Shortcut methods

        public MpShortcut GetShortcutByKeyCode(Guid objectId, int keyCode)
        {
            // Returns the first shortcut matching both the object id and the key code, or null.
            return ShortCutsEvent.Find(curShortcut => curShortcut.ShortCutObjectId == objectId && curShortcut.ShortCutCode == keyCode);
        }

        public MpShortcut GetBaseShortcutByType(ShortCutType type)
        {
            var tmpShortcutsList = new List<MpShortcut>(settings.ShortCuts.ToArray());
            // Looks up the template shortcut of this type in the settings; null when none is
            // configured.
            return tmpShortcutsList.Find(new MpShortcut(type).ShortcutByType);
        }

        public void CreateShortcutEvent(Guid Id, ShortCutType type, EventHandler shortcutEvent)
        {
            MpShortcut baseShortcut = GetBaseShortcutByType(type);
            // Without a configured template for the type, no shortcut is registered.
            if(baseShortcut == null)
                return;
            var newShortcut = baseShortcut.CreateCopy();

            // A second registration for the same id and type is ignored, and its handler is not
            // attached.
            if (ShortCutsEvent.Exists(curShortcut => curShortcut.ShortCutObjectId == Id && curShortcut.ShortCutType == type))
                return;

            newShortcut.ShortCutObjectId = Id;
            newShortcut.OnCallEvent += shortcutEvent;

            ShortCutsEvent.Add(newShortcut);
        }

        public void RemoveShortcutEvent(Guid Id, ShortCutType type, EventHandler shortcutEvent)
        {
            // Removes only the first match and detaches the given handler from it.
            var shortcut = ShortCutsEvent.Find(curShortcut => curShortcut.ShortCutObjectId == Id && curShortcut.ShortCutType == type);
            if (shortcut == null) 
                return;
            shortcut.OnCallEvent -= shortcutEvent;
            ShortCutsEvent.Remove(shortcut);
        }

        public void CallShortcutEvent(Guid objectId, int keyCode)
        {
            MpShortcut shortcut = GetShortcutByKeyCode(objectId, keyCode);
            // Unregistered keys do nothing.
            if (shortcut == null) 
                return;
            shortcut.CallEvent();
        }
        #endregion

        #region Settings and saving window locations

        #region Form

        public void LoadLayout()
        {
            // Grid filters are restored first, then each toolbar filter flag stored as an integer;
            // only a flag read as true also applies that filter state, with false passed as the
            // argument.
            LoadFilterState(mediaplansGrid);
            LoadFilterState(covenanteesGrid);
            LoadFilterState(paymentGrid);

            if (SettingsNode == null)
                return;
            var flag = SettingsNode.GetValue("MediaPlannerControl\\FilterData\\SpotsFilter");
            if (flag != null)
            {
                unselectMediaplanBtn.Checked = Convert.ToBoolean(flag);
                if (unselectMediaplanBtn.Checked)
                    ChangeSpotsFilterState(false);
            }
            flag = SettingsNode.GetValue("MediaPlannerControl\\FilterData\\AccountsFilter");
            if (flag != null)
            {
                accountsFilterStrBtn.Checked = Convert.ToBoolean(flag);
                if (accountsFilterStrBtn.Checked)
                    ChangeAccountsFilterState(false);
            }
            flag = SettingsNode.GetValue("MediaPlannerControl\\FilterData\\PaymentFilter");
            if (flag != null)
            {
                paymentFilterStrToolStripBtn.Checked = Convert.ToBoolean(flag);
                if (paymentFilterStrToolStripBtn.Checked)
                    ChangePaymentsFilterState(false);
            }

        }


        public void SaveLayout()
        {
            SaveFilterState(mediaplansGrid);
            SaveFilterState(covenanteesGrid);
            SaveFilterState(paymentGrid);

            if (SettingsNode == null)
                return;
            // Flags are stored as 0 or 1 under the same keys LoadLayout reads.
            SettingsNode.SetValue("MediaPlannerControl\\FilterData\\SpotsFilter", Convert.ToInt32(unselectMediaplanBtn.Checked));
            SettingsNode.SetValue("MediaPlannerControl\\FilterData\\AccountsFilter", Convert.ToInt32(accountsFilterStrBtn.Checked));
            SettingsNode.SetValue("MediaPlannerControl\\FilterData\\PaymentFilter", Convert.ToInt32(paymentFilterStrToolStripBtn.Checked));
        }


        public void LoadFilterState(storm.controls.DataGridViewEx gridEx)
        {
            if (SettingsNode == null)
                return;
            var gridName = gridEx.Name;
            byte[] byteArray = null;

            // The filter is stored as a base64 string under the grid name plus "\FilterData"; a
            // missing or empty value leaves the grid's filter as it is, and malformed base64 makes
            // Convert.FromBase64String throw FormatException.
            var flag = SettingsNode.GetValue(string.Format("{0}\\FilterData", gridName));
            if (flag != null)
            {
                var s = Convert.ToString(flag);
                if (!string.IsNullOrEmpty(s))
                    byteArray = Convert.FromBase64String(s);
            }
            if (byteArray == null)
                return;

            gridEx.SetFilterFromBinary(byteArray);
        }
        #endregion

        #endregion
    }
}
