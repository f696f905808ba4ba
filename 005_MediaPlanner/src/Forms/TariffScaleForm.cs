/*
 * Edits one tariff scale in a modal dialog: its dates, exchange rate, maximum discount percent,
 * bonus-spot limit, its discount values and, on extra tabs, one pricing control per spot show
 * type. The constructor loads the discount values from the data accessor, or seeds one per
 * discount type for a new scale; Load copies the scale into the controls and builds the tabs; Save
 * writes everything back. Adding and editing discounts only changes the in-memory list, while
 * removals of stored values are queued and sent to the store at save time. If the scale is already
 * in use, Save leaves it untouched and stores a renamed copy with copies of its discounts and tab
 * data.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;

#endregion

namespace MediaPlanner.Forms
{
	/// <summary>
	/// The form passes itself as the second constructor argument of every TarificationControl it
	/// creates, alongside the shared MediaPlannerControl, so those controls reach the scale through
	/// ITariffScale.
	/// </summary>
	public class TariffScaleForm : Form, ITariffScale
    {
        #region Fields (8)

        /// <summary>
        /// Gives access to the data accessor and the action log; assigned only by the constructor,
        /// after it has already used the parameter to load discounts.
        /// </summary>
        private readonly MediaPlannerControl component;
		/// <summary>
		/// The scale being edited; the in-place save branch mutates and persists this object, while
		/// the copy branch only reads from it.
		/// </summary>
		private TariffScale tariffScale;
		/// <summary>
		/// Working list behind the discounts grid; new, edited and removed entries live only here
		/// until Save walks it. The constructor replaces this initial empty list.
		/// </summary>
		private List<MediaPlanner.ObjectModel.DiscountValue> discountValues = new List<MediaPlanner.ObjectModel.DiscountValue>();
		/// <summary>
		/// Stored discount values removed in the grid and waiting to be deleted from the store;
		/// flushed and cleared only by the in-place save branch.
		/// </summary>
		private List<MediaPlanner.ObjectModel.DiscountValue> deletedDiscountValues = new List<DiscountValue>();
		private System.ComponentModel.IContainer components;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Opens the form for a brand-new scale by delegating to the two-argument constructor with
        /// an empty TariffScale.
        /// </summary>
        public TariffScaleForm(MediaPlannerControl component)
            : this(new TariffScale(), component)
        {
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Read-only access to the scale this form edits, for callers and for the tariff controls
        /// hosted on the tabs.
        /// </summary>
        public TariffScale TariffScale
        {
            get { return tariffScale; }
        }

        public MediaPlannerControl Component
        {
            get { return component; }
        }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// InitializeComponent must run first so discountsGrid exists before its double-click
        /// handler is attached; the discount list is built from the parameters, since the fields
        /// are not set until further down.
        /// </summary>
        public TariffScaleForm(TariffScale tariffScale, MediaPlannerControl component)
        {
            InitializeComponent();
            discountsGrid.CellDoubleClick += new DataGridViewCellEventHandler(discountsGrid_CellDoubleClick);
            // A new scale has no stored discount values, so one value is seeded per known discount
            // type, copying its apply method and localized name and keeping a reference to the
            // type itself.
            if (tariffScale.IsNew())
            {
                discountValues = new List<MediaPlanner.ObjectModel.DiscountValue>();
                List<MediaPlanner.ObjectModel.DiscountType> discountsList = component.DataAccessor.GetDiscountTypes();
                foreach (MediaPlanner.ObjectModel.DiscountType type in discountsList)
                {
                    MediaPlanner.ObjectModel.DiscountValue val = new MediaPlanner.ObjectModel.DiscountValue();
                    val.ApplyMethod = type.ApplyMethod;
                    val.Name = type.LocalizeName;
                    val.Type = type;
                    discountValues.Add(val);
                }
            }
            else
            {
                // An existing scale reads its own stored discount values instead.
                discountValues = component.DataAccessor.GetDiscountValues(tariffScale);
            }
            this.component = component;
            this.tariffScale = tariffScale;
            // warning
            if (component.DataAccessor.IsTariffScaleUsed(tariffScale))
                MessageBox.Show(
                    Resources.Str_CopyTariffScaleWarning,
                    Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #endregion Constructors

        #region Methods (29)

        /// <summary>
        /// Returns the largest DefaultValue among values whose type applies as a discount;
        /// margin-type values are ignored, and an empty list gives 0. Example: defaults 5
        /// (discount), 12 (margin), 8 (discount) give 8.
        /// </summary>
        private decimal FindMaxDiscount(List<MediaPlanner.ObjectModel.DiscountValue> discounts)
        {
            decimal result = 0;
            foreach (MediaPlanner.ObjectModel.DiscountValue value in discounts)
            {
                if (value.Type.ApplyType == DiscountApplyType.Discount)
                {
                    result = Math.Max((decimal)value.DefaultValue, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one tab per spot show type, each filled by a TarificationControl that receives
        /// the scale's base costs loaded once here.
        /// </summary>
        private void FillElementTypes()
        {
            List<BaseCost> baseCosts = component.DataAccessor.GetBaseCosts(tariffScale);
            List<SpotShowType> showtypes = component.DataAccessor.GetSpotShowTypes();
            // The discounts tab is taken out and added back after the loop so it always ends up as
            // the last tab, behind the show-type tabs.
            mainTabControl.TabPages.Remove(discountsTabPage);
            foreach (SpotShowType showtype in showtypes)
            {
                TabPage page = new TabPage(showtype.ToString());
                TarificationControl tControl = new TarificationControl(component, this, showtype, baseCosts);
                tControl.Dock = DockStyle.Fill;
                page.Controls.Add(tControl);
                mainTabControl.TabPages.Add(page);
            }
            mainTabControl.TabPages.Add(discountsTabPage);
            // Selects the first tab, which is the first show type when at least one exists, and
            // hides the delete button.
            mainTabControl.SelectTab(0);
            deleteButton.Visible = false;
        }

        /// <summary>
        /// A null EndDate marks a scale with no end: the checkbox is ticked and the end date picker
        /// is disabled, left at its default value.
        /// </summary>
        private void RateSheduleForm_Load(object sender, EventArgs e)
        {
            scaleNameLabel.Text = tariffScale.Name;
            networkNameLabel.Text = tariffScale.Network.Name.Trim();
            beginDatePicker.Value = tariffScale.BeginDate;
            if (tariffScale.EndDate != null)
            {
                endDatePicker.Value = tariffScale.EndDate.Value;
            }
            endDatePicker.Enabled = tariffScale.EndDate != null;
            unlimitedTariffScaleCheckBox.Checked = tariffScale.EndDate == null;
            exchangeRateTextBox.Text = tariffScale.ExchangeRate.ToString();
            maxDiscountRateTextBox.Text = tariffScale.MaxDiscountPercent.ToString();
            maxBonusSpotsTextBox.Text = tariffScale.MaxBonusSpots;
            // Sets the row count, then binds the wrapper list and adds the show-type tabs;
            // FillElementTypes needs the scale already assigned in the constructor.
            discountsGrid.RowCount = discountValues.Count;
            UpdateDiscountItemsGrid();
            FillElementTypes();
        }

        /// <summary>
        /// Accepts digits only, with a single '%' allowed as the last character. Examples: "10" and
        /// "10%" pass, "1%0" and "10 %" fail; an empty string passes because the loop never runs.
        /// Char.IsDigit also accepts non-ASCII Unicode digits.
        /// </summary>
        private bool CheckBonusValue(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (!Char.IsDigit(ch))
                {
                    if (!(ch == '%' && i == value.Length - 1)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Form validation, then the check that the maximum percent covers the largest default
        /// discount, must both pass before anything is written. The in-use test picks the branch:
        /// edit this scale in place, or store a renamed copy.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            if (!this.Validate()) return;
            if (!ValidatedPercentRate()) return;
            string bonusSpots = maxBonusSpotsTextBox.Text.Trim();
            if (!component.DataAccessor.IsTariffScaleUsed(tariffScale))
            {
                // Removals queued by deleteDiscountBtn_Click go to the store here, only for a
                // scale that is not in use.
                foreach (DiscountValue discount in deletedDiscountValues)
                {
                    component.DataAccessor.DeleteDiscountValue(discount);
                }
                deletedDiscountValues.Clear();
                tariffScale.BeginDate = beginDatePicker.Value.Date;
                tariffScale.ExchangeRate = decimal.Parse(exchangeRateTextBox.Text);
                tariffScale.MaxDiscountPercent = decimal.Parse(maxDiscountRateTextBox.Text);
                tariffScale.MaxBonusSpots = bonusSpots;
                // Ticking the unlimited checkbox stores a null EndDate and ignores whatever the
                // end date picker shows.
                tariffScale.EndDate = unlimitedTariffScaleCheckBox.Checked ? new DateTime?() : endDatePicker.Value.Date;
                if (tariffScale.IsNew())
                {
                    // The store assigns the id; it is copied back so the log line and the discount
                    // values below point to the new row.
                    int id = component.DataAccessor.AddTariffScale(tariffScale);
                    tariffScale.Id = id;
                    StringBuilder sb = new StringBuilder();
                    // Builds a one-line log entry such as "@ Create tariff scale @
                    // Network=3(Name), TariffScale=17(Name), From=<date>, To=<date>"; a null
                    // EndDate prints as an empty string after "To=".
                    sb.Append("@ Create tariff scale ");
                    sb.AppendFormat("@ Network={0}({1}), ", this.tariffScale.Network.Id, this.tariffScale.Network.Name);
                    sb.AppendFormat("TariffScale={0}({1}), ", this.tariffScale.Id, this.tariffScale.Name);
                    sb.AppendFormat("From={0}, ", this.tariffScale.BeginDate.ToString());
                    sb.AppendFormat("To={0}", this.tariffScale.EndDate.ToString());
                    this.component.WriteLog(sb.ToString(), Actions.Tariffication);
                }
                else
                {
                    component.DataAccessor.UpdateTariffScale(tariffScale);
                    StringBuilder sb = new StringBuilder();
                    sb.Append("@ Edit tariff scale ");
                    sb.AppendFormat("@ Network={0}({1}), ", this.tariffScale.Network.Id, this.tariffScale.Network.Name);
                    sb.AppendFormat("TariffScale={0}({1}), ", this.tariffScale.Id, this.tariffScale.Name);
                    sb.AppendFormat("From={0}, ", this.tariffScale.BeginDate.ToString());
                    sb.AppendFormat("To={0}", this.tariffScale.EndDate.ToString());
                    this.component.WriteLog(sb.ToString(), Actions.Tariffication);
                }
                // Every value is relinked to this scale before saving; new values are inserted,
                // existing ones updated.
                foreach (MediaPlanner.ObjectModel.DiscountValue value in discountValues)
                {
                    value.TariffScale = tariffScale;
                    if (value.IsNew())
                    {
                        // A type id of -1 marks a type not yet in the store: a fresh id is fetched
                        // and the type is stored before the value that refers to it. If no id can
                        // be obtained (-1 again), that value is skipped and not saved.
                        if (value.Type.Id == -1)
                        {
                            value.Type.Id = component.DataAccessor.GetNewDiscountTypeIdentity();
                            if (value.Type.Id == -1)
                            {
                                continue;
                            }
                            value.Type.Name = value.Name;
                            value.Type.ApplyMethod = value.ApplyMethod;
                            component.DataAccessor.AddDiscountType(value.Type);
                        }
                        value.Id = component.DataAccessor.AddDiscountValue(value);
                    }
                    else
                    {
                        component.DataAccessor.UpdateDiscountValue(value);
                    }
                }
                // Each tab whose first child implements ITariffication writes its own pricing for
                // the scale; the discounts tab's first child is the toolbar, so the cast yields
                // null and it is skipped.
                foreach (TabPage page in mainTabControl.TabPages)
                {
                    if (page.Controls.Count != 0)
                    {
                        Control control = page.Controls[0];
                        ITariffication tariffication = control as ITariffication;
                        if (tariffication != null)
                        {
                            tariffication.Update(tariffScale);
                        }
                    }
                }
            }
            else
            {
                // Copy branch for a scale that is in use: the user must enter a name that is
                // non-empty and not already used by another scale, otherwise the dialog refuses
                // it; cancelling aborts the whole save and leaves the form open.
                TariffScale newTariffScale = new TariffScale();
                
                EditStringItemForm form = new EditStringItemForm("");
                form.OnCheckString += 
                    delegate(object parent, string str) 
                    {
                        return ((!string.IsNullOrEmpty(str))
                            && (Component.DataAccessor.CheckTariffScaleCountByName(str) == 0));
                    };
                form.Text = Resources.Str_TariffScaleNameEmpty;
                form.FieldName = Resources.Str_Name;
                if (form.ShowDialog() != DialogResult.OK) return;

                newTariffScale.Name = form.StringName;
                newTariffScale.BeginDate = beginDatePicker.Value.Date;
                newTariffScale.EndDate = unlimitedTariffScaleCheckBox.Checked ? new DateTime?() : endDatePicker.Value.Date;
                newTariffScale.ExchangeRate = decimal.Parse(exchangeRateTextBox.Text);
                newTariffScale.MaxDiscountPercent = decimal.Parse(maxDiscountRateTextBox.Text);
                newTariffScale.MaxBonusSpots = maxBonusSpotsTextBox.Text.Trim();
                // The copy keeps the original network and takes every other field from the form
                // controls.
                newTariffScale.Network = tariffScale.Network;
                int newTariffId = component.DataAccessor.AddTariffScale(newTariffScale);
                // After insertion the local is replaced with an instance built only from the
                // returned id, and that instance is what the discount values and tab controls
                // receive.
                newTariffScale = new TariffScale(newTariffId);
                // Only values still in discountValues are copied, so values removed in the grid
                // simply do not reach the copy, and the deletion queue is left untouched in this
                // branch.
                foreach (MediaPlanner.ObjectModel.DiscountValue val in discountValues)
                {
                    MediaPlanner.ObjectModel.DiscountValue discount = (DiscountValue)val.Clone();
                    discount.TariffScale = newTariffScale;
                    // A missing type or a negative type id gets a new stored type named after the
                    // discount; as above, a failed id fetch skips that discount.
                    if (discount.Type == null 
                        || (discount.Type != null && discount.Type.Id < 0))
                    {
                        DiscountType type = new DiscountType();
                        type.Id = component.DataAccessor.GetNewDiscountTypeIdentity();
                        if (type.Id == -1)
                        {
                            continue;
                        }
                        type.Name = discount.Name;
                        type.ApplyMethod = discount.ApplyMethod;
                        component.DataAccessor.AddDiscountType(type);
                        discount.Type = type;
                    }
                    component.DataAccessor.AddDiscountValue(discount);
                }
                // Tab controls get Save rather than Update, writing their pricing against the new
                // scale. No log entry is written in this branch.
                foreach (TabPage page in mainTabControl.TabPages)
                {
                    if (page.Controls.Count != 0)
                    {
                        Control control = page.Controls[0];
                        ITariffication tariffication = control as ITariffication;
                        if (tariffication != null)
                        {
                            tariffication.Save(newTariffScale);
                        }
                    }
                }
            }
            // Setting DialogResult on a modal form closes it and hands OK back to the caller.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Deletes the scale from the store only after the user answers Yes, then logs it in the
        /// same format as Save and closes with OK.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(
                Resources.Str_TariffScaleRemoveConfirmation,
                Resources.Str_Confirmation,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question))
            {
                component.DataAccessor.DeleteTariffScale(tariffScale);
                StringBuilder sb = new StringBuilder();
                sb.Append("@ Delete tariff scale ");
                sb.AppendFormat("@ Network={0}({1}), ", this.tariffScale.Network.Id, this.tariffScale.Network.Name);
                sb.AppendFormat("TariffScale={0}({1}), ", this.tariffScale.Id, this.tariffScale.Name);
                sb.AppendFormat("From={0}, ", this.tariffScale.BeginDate.ToString());
                sb.AppendFormat("To={0}", this.tariffScale.EndDate.ToString());
                this.component.WriteLog(sb.ToString(), Actions.Tariffication);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Cancelling the Validating event keeps focus in the box until the text parses as a
        /// decimal; the error icon sits inside the right edge via the negative padding.
        /// </summary>
        private void exchangeRateTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsValidExchangeRate(exchangeRateTextBox.Text))
            {
                e.Cancel = true;
                string error = Resources.Str_InvalidInputValue;
                eP.SetIconAlignment(exchangeRateTextBox, ErrorIconAlignment.MiddleLeft);
                eP.SetIconPadding(exchangeRateTextBox, -20);
                eP.SetError(exchangeRateTextBox, error);
            }
        }

        /// <summary>
        /// Runs only after a successful validation, clearing any earlier error on the box.
        /// </summary>
        private void exchangeRateTextBox_Validated(object sender, EventArgs e)
        {
            eP.SetError(exchangeRateTextBox, string.Empty);
        }

        /// <summary>
        /// The trimmed text must pass CheckBonusValue, so "12%" is accepted and "12 spots" is
        /// rejected with focus kept in the box.
        /// </summary>
        private void maxBonusSpotsTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string value = maxBonusSpotsTextBox.Text.Trim();
            if (!CheckBonusValue(value))
            {
                e.Cancel = true;
                string error = Resources.Str_MaxBonusSpotsWarning;
                eP.SetIconAlignment(maxBonusSpotsTextBox, ErrorIconAlignment.MiddleLeft);
                eP.SetIconPadding(maxBonusSpotsTextBox, -20);
                eP.SetError(maxBonusSpotsTextBox, error);
            }
        }

        private void maxBonusSpotsTextBox_Validated(object sender, System.EventArgs e)
        {
            eP.SetError(maxBonusSpotsTextBox, string.Empty);
        }

        /// <summary>
        /// Cross-checks the maximum discount percent against the largest default discount. Example:
        /// max 10 with a default discount of 15 shows the overflow message and returns false. If
        /// the text does not parse, the exception is swallowed and true is returned, so range
        /// checking is left to the Validating handler.
        /// </summary>
        private bool ValidatedPercentRate()
        {
            try
            {
                decimal maxPercent = decimal.Parse(maxDiscountRateTextBox.Text);
                decimal maxDiscount = FindMaxDiscount(discountValues);
                if (maxPercent < maxDiscount)
                {
                    string error = string.Format(Resources.Str_TotalDiscountOverflow, maxDiscount);
                    eP.SetError(maxDiscountRateTextBox, error);
                    MessageBox.Show(error, Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                eP.SetError(maxDiscountRateTextBox, string.Empty);
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Out-of-range or unparsable text cancels the event and keeps focus; text in range goes on
        /// to the cross-check, whose result does not cancel validation.
        /// </summary>
        private void maxDiscountRateTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!IsValidPercentValue(GetMaxDiscountRate()))
            {
                e.Cancel = true;
                string error = Resources.Str_InvalidInputValue;
                eP.SetIconAlignment(maxDiscountRateTextBox, ErrorIconAlignment.MiddleRight);
                eP.SetIconPadding(maxDiscountRateTextBox, -20);
                eP.SetError(maxDiscountRateTextBox, error);
            }
            else
            {
                ValidatedPercentRate();
            }
        }

        /// <summary>
        /// Repeats the same range check after validation succeeds and re-runs the cross-check,
        /// refreshing the error icon either way.
        /// </summary>
        private void maxDiscountRateTextBox_Validated(object sender, EventArgs e)
        {
            if (!IsValidPercentValue(GetMaxDiscountRate()))
            {
                string error = Resources.Str_InvalidInputValue;
                eP.SetIconAlignment(maxDiscountRateTextBox, ErrorIconAlignment.MiddleRight);
                eP.SetIconPadding(maxDiscountRateTextBox, -20);
                eP.SetError(maxDiscountRateTextBox, error);
            }
            else
            {
                ValidatedPercentRate();
            }
        }

        /// <summary>
        /// Only checks that the text parses as a decimal in the current culture; any value,
        /// including zero or a negative one, passes.
        /// </summary>
        private static bool IsValidExchangeRate(string rateString)
        {
            decimal rate;
            bool isValid = decimal.TryParse(rateString, out rate);
            return isValid;
        }

        /// <summary>
        /// Inclusive range: 0 and 100 are both valid, -0.1 and 100.1 are not.
        /// </summary>
        private static bool IsValidPercentValue(double value)
        {
            return ((value >= 0) && (value <= 100));
        }

        /// <summary>
        /// Rebuilds the wrapper list on every change and rebinds it; the grid columns bind by
        /// DataPropertyName to the properties of DiscountItemView.
        /// </summary>
        private void UpdateDiscountItemsGrid()
        {
            List<DiscountItemView> discountsView = new List<DiscountItemView>();
            foreach (MediaPlanner.ObjectModel.DiscountValue value in discountValues)
            {
                discountsView.Add(new DiscountItemView(value));
            }
            discountsGrid.DataSource = discountsView;
        }

        /// <summary>
        /// The grid allows a single full-row selection, so only the first selected row is read;
        /// null is returned when nothing is selected or the row has no bound item.
        /// </summary>
        private MediaPlanner.ObjectModel.DiscountValue GetSelectedItem()
        {
            if (discountsGrid.SelectedRows.Count == 0) return null;
            // The wrapper returns the same DiscountValue object that sits in discountValues, so
            // callers can remove it from that list by reference.
            DiscountItemView item = (DiscountItemView)discountsGrid.SelectedRows[0].DataBoundItem;
            if (item == null) return null;
            return item.GetValue();
        }

        /// <summary>
        /// A new discount starts as manual with a new, empty type; it joins the list only if the
        /// dialog is not cancelled, and nothing is stored until Save.
        /// </summary>
        private void createDiscountButton_Click(object sender, EventArgs e)
        {
            MediaPlanner.ObjectModel.DiscountValue discount = new MediaPlanner.ObjectModel.DiscountValue();
            discount.Type = new DiscountType();
            discount.ApplyMethod = DiscountApplyMethod.Manual;
            DiscountEditForm discountEditForm = new DiscountEditForm(discount);
            // The edit dialog calls this form's OnCheckDiscountValue to check the entered values.
            discountEditForm.OnCheckDiscountValue += OnCheckDiscountValue;
            if (discountEditForm.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            discountValues.Add(discount);
            UpdateDiscountItemsGrid();
            ValidatedPercentRate();
        }

        private void editDiscountBtn_Click(object sender, EventArgs e)
        {
            ShowDiscountEditForm();
        }

        /// <summary>
        /// Opens the edit dialog on the selected object itself, with the same range checks; on any
        /// result other than Cancel the grid and the percent cross-check are refreshed.
        /// </summary>
        private void ShowDiscountEditForm()
        {
            MediaPlanner.ObjectModel.DiscountValue discountValue = GetSelectedItem();
            if (discountValue == null)
            {
                return;
            }
            DiscountEditForm discountEditForm = new DiscountEditForm(discountValue);
            discountEditForm.OnCheckDiscountValue += OnCheckDiscountValue;
            if (discountEditForm.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            UpdateDiscountItemsGrid();
            ValidatedPercentRate();
        }

        /// <summary>
        /// Checks in order: minimum and maximum each within 0..100, maximum not below minimum,
        /// default within min..max; the first failure shows its message and returns false. Example:
        /// min 5, max 3 fails the third check; min 0, max 5, default 10 fails the last.
        /// </summary>
        private bool OnCheckDiscountValue(MediaPlanner.ObjectModel.DiscountValue discountValue)
        {
            if (!IsValidPercentValue(discountValue.MinValue))
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return false;
            }
            if (!IsValidPercentValue(discountValue.MaxValue))
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return false;
            }
            if (discountValue.MaxValue < discountValue.MinValue)
            {
                MessageBox.Show(Resources.Str_TariffScaleForm_MaxDiscountValueTooLess,
                                Resources.Str_Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (discountValue.DefaultValue < discountValue.MinValue ||
                discountValue.DefaultValue > discountValue.MaxValue)
            {
                MessageBox.Show(Resources.Str_TariffScaleForm_DefaultDiscountValueInvalidRange,
                                Resources.Str_Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the selected discount after the deletability rule. A value never stored just
        /// leaves the list; a stored one is refused while any schedule uses it, otherwise it is
        /// queued for deletion at Save and dropped from the grid.
        /// </summary>
        private void deleteDiscountBtn_Click(object sender, EventArgs e)
        {
            MediaPlanner.ObjectModel.DiscountValue discountValue = GetSelectedItem();
            if (discountValue == null)
            {
                MessageBox.Show(Resources.Str_ChooseLine);
                return;
            }
            if (!CanDeleteDiscountValue(discountValue))
            {
                return;
            }
            if (discountValue.IsNew())
            {
                discountValues.Remove(discountValue);
            }
            else
            {
                if (component.DataAccessor.GetUsedDiscounts(discountValue).Count > 0)
                {
                    MessageBox.Show(Resources.Str_DiscountInUseInSchedule);
                    return;
                }
                deletedDiscountValues.Add(discountValue);
                discountValues.Remove(discountValue);
            }
            UpdateDiscountItemsGrid();
            ValidatedPercentRate();
        }

        /// <summary>
        /// A value without a type may always be removed; otherwise only types with an id above 8
        /// qualify, so types with ids up to 8 stay on every scale.
        /// </summary>
        private bool CanDeleteDiscountValue(MediaPlanner.ObjectModel.DiscountValue discount)
        {
            if (discount.Type == null)
            {
                return true;
            }
            return discount.Type.Id > 8;
        }

        /// <summary>
        /// Edit needs a selection; Delete additionally needs the deletability rule to allow it.
        /// </summary>
        private void discountsGrid_SelectionChanged(object sender, EventArgs e)
        {
            MediaPlanner.ObjectModel.DiscountValue discountValue = GetSelectedItem();
            editDiscountBtn.Enabled = (discountValue != null);
            deleteDiscountBtn.Enabled = (discountValue != null) ? CanDeleteDiscountValue(discountValue) : false;
        }

        /// <summary>
        /// Returns -1 when the text cannot be converted, which IsValidPercentValue then rejects.
        /// Example: "abc" gives -1 and is invalid; "25" gives 25 and is valid.
        /// </summary>
        private double GetMaxDiscountRate()
        {
            double result = -1;
            try
            {
                result = Convert.ToDouble(maxDiscountRateTextBox.Text);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Runs the range check on every keystroke, showing or refreshing the error icon without
        /// blocking input.
        /// </summary>
        private void maxDiscountRateTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!IsValidPercentValue(GetMaxDiscountRate()))
            {
                string error = Resources.Str_InvalidInputValue;
                eP.SetIconAlignment(maxDiscountRateTextBox, ErrorIconAlignment.MiddleRight);
                eP.SetIconPadding(maxDiscountRateTextBox, -20);
                eP.SetError(maxDiscountRateTextBox, error);
            }
            else
            {
                ValidatedPercentRate();
            }
        }

        /// <summary>
        /// Header cells report index -1; only clicks on data cells open the editor.
        /// </summary>
        private void discountsGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
            {
                return;
            }
            ShowDiscountEditForm();
        }

        /// <summary>
        /// Attached to the checkbox's Click event, not CheckedChanged, so setting Checked in Load
        /// does not run it; Load sets the picker state itself.
        /// </summary>
        private void OnCheckUnlimitedTariffScale(object sender, EventArgs e)
        {
            endDatePicker.Enabled = !unlimitedTariffScaleCheckBox.Checked;
        }

        #endregion Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, which owns the ErrorProvider and the context menu
			// strip; the other controls are released through the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TariffScaleForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.beginDateLabel = new System.Windows.Forms.Label();
            this.beginDatePicker = new System.Windows.Forms.DateTimePicker();
            this.frequencyLabel = new System.Windows.Forms.Label();
            this.networkNameLabel = new System.Windows.Forms.Label();
            this.deleteButton = new System.Windows.Forms.Button();
            this.eP = new System.Windows.Forms.ErrorProvider(this.components);
            this.maxDiscountRateTextBox = new System.Windows.Forms.TextBox();
            this.maxDiscountRateLabel = new System.Windows.Forms.Label();
            this.gridSelectionMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountsTabPage = new System.Windows.Forms.TabPage();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addDiscountButton = new System.Windows.Forms.ToolStripButton();
            this.editDiscountBtn = new System.Windows.Forms.ToolStripButton();
            this.deleteDiscountBtn = new System.Windows.Forms.ToolStripButton();
            this.discountsGrid = new System.Windows.Forms.DataGridView();
            this.discountNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DiscountType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountApplyMethodColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountDefaultValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountMinValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountMaxValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.combinationNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exchangeRateTextBox = new System.Windows.Forms.TextBox();
            this.exchangeRateLabel = new System.Windows.Forms.Label();
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.endDateLabel = new System.Windows.Forms.Label();
            this.endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.scaleNameLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.maxBonusSpotsTextBox = new System.Windows.Forms.TextBox();
            this.maxBonusSpotsLabel = new System.Windows.Forms.Label();
            this.unlimitedTariffScaleCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.eP)).BeginInit();
            this.discountsTabPage.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discountsGrid)).BeginInit();
            this.mainTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // beginDateLabel
            // 
            resources.ApplyResources(this.beginDateLabel, "beginDateLabel");
            this.beginDateLabel.Name = "beginDateLabel";
            // 
            // beginDatePicker
            // 
            resources.ApplyResources(this.beginDatePicker, "beginDatePicker");
            this.beginDatePicker.Name = "beginDatePicker";
            // 
            // frequencyLabel
            // 
            resources.ApplyResources(this.frequencyLabel, "frequencyLabel");
            this.frequencyLabel.Name = "frequencyLabel";
            // 
            // networkNameLabel
            // 
            resources.ApplyResources(this.networkNameLabel, "networkNameLabel");
            this.networkNameLabel.Name = "networkNameLabel";
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // eP
            // 
            this.eP.ContainerControl = this;
            // 
            // maxDiscountRateTextBox
            // 
            resources.ApplyResources(this.maxDiscountRateTextBox, "maxDiscountRateTextBox");
            this.maxDiscountRateTextBox.Name = "maxDiscountRateTextBox";
            this.maxDiscountRateTextBox.TextChanged += new System.EventHandler(this.maxDiscountRateTextBox_TextChanged);
            this.maxDiscountRateTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.maxDiscountRateTextBox_Validating);
            this.maxDiscountRateTextBox.Validated += new System.EventHandler(this.maxDiscountRateTextBox_Validated);
            // 
            // maxDiscountRateLabel
            // 
            resources.ApplyResources(this.maxDiscountRateLabel, "maxDiscountRateLabel");
            this.maxDiscountRateLabel.Name = "maxDiscountRateLabel";
            // 
            // gridSelectionMenuStrip
            // 
            this.gridSelectionMenuStrip.Name = "gridMenuStrip";
            resources.ApplyResources(this.gridSelectionMenuStrip, "gridSelectionMenuStrip");
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewComboBoxColumn1
            // 
            this.dataGridViewComboBoxColumn1.DataPropertyName = "ApplyMethod";
            this.dataGridViewComboBoxColumn1.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            resources.ApplyResources(this.dataGridViewComboBoxColumn1, "dataGridViewComboBoxColumn1");
            this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
            this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.FillWeight = 143.6015F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.FillWeight = 76.14214F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.FillWeight = 89.31358F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            // 
            // discountsTabPage
            // 
            this.discountsTabPage.Controls.Add(this.toolStrip1);
            this.discountsTabPage.Controls.Add(this.discountsGrid);
            this.discountsTabPage.Controls.Add(this.maxDiscountRateTextBox);
            this.discountsTabPage.Controls.Add(this.maxDiscountRateLabel);
            resources.ApplyResources(this.discountsTabPage, "discountsTabPage");
            this.discountsTabPage.Name = "discountsTabPage";
            this.discountsTabPage.UseVisualStyleBackColor = true;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDiscountButton,
            this.editDiscountBtn,
            this.deleteDiscountBtn});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // addDiscountButton
            // 
            this.addDiscountButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addDiscountButton.Image = global::MediaPlanner.Properties.Resources.add_mp;
            resources.ApplyResources(this.addDiscountButton, "addDiscountButton");
            this.addDiscountButton.Name = "addDiscountButton";
            this.addDiscountButton.Click += new System.EventHandler(this.createDiscountButton_Click);
            // 
            // editDiscountBtn
            // 
            this.editDiscountBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editDiscountBtn.Image = global::MediaPlanner.Properties.Resources.edit_mp;
            resources.ApplyResources(this.editDiscountBtn, "editDiscountBtn");
            this.editDiscountBtn.Name = "editDiscountBtn";
            this.editDiscountBtn.Click += new System.EventHandler(this.editDiscountBtn_Click);
            // 
            // deleteDiscountBtn
            // 
            this.deleteDiscountBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteDiscountBtn.Image = global::MediaPlanner.Properties.Resources.delete_mp;
            resources.ApplyResources(this.deleteDiscountBtn, "deleteDiscountBtn");
            this.deleteDiscountBtn.Name = "deleteDiscountBtn";
            this.deleteDiscountBtn.Click += new System.EventHandler(this.deleteDiscountBtn_Click);
            // 
            // discountsGrid
            // 
            this.discountsGrid.AllowUserToAddRows = false;
            this.discountsGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.discountsGrid, "discountsGrid");
            this.discountsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.discountsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.discountsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.discountNameColumn,
            this.DiscountType,
            this.discountApplyMethodColumn,
            this.discountDefaultValueColumn,
            this.discountMinValueColumn,
            this.discountMaxValueColumn,
            this.combinationNameColumn});
            this.discountsGrid.MultiSelect = false;
            this.discountsGrid.Name = "discountsGrid";
            this.discountsGrid.ReadOnly = true;
            this.discountsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.discountsGrid.VirtualMode = true;
            this.discountsGrid.SelectionChanged += new System.EventHandler(this.discountsGrid_SelectionChanged);
            // 
            // discountNameColumn
            // 
            this.discountNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.discountNameColumn, "discountNameColumn");
            this.discountNameColumn.Name = "discountNameColumn";
            this.discountNameColumn.ReadOnly = true;
            // 
            // DiscountType
            // 
            this.DiscountType.DataPropertyName = "ApplyType";
            resources.ApplyResources(this.DiscountType, "DiscountType");
            this.DiscountType.Name = "DiscountType";
            this.DiscountType.ReadOnly = true;
            // 
            // discountApplyMethodColumn
            // 
            this.discountApplyMethodColumn.DataPropertyName = "ApplyMethod";
            resources.ApplyResources(this.discountApplyMethodColumn, "discountApplyMethodColumn");
            this.discountApplyMethodColumn.Name = "discountApplyMethodColumn";
            this.discountApplyMethodColumn.ReadOnly = true;
            this.discountApplyMethodColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // discountDefaultValueColumn
            // 
            this.discountDefaultValueColumn.DataPropertyName = "DefaultValue";
            this.discountDefaultValueColumn.FillWeight = 143.6015F;
            resources.ApplyResources(this.discountDefaultValueColumn, "discountDefaultValueColumn");
            this.discountDefaultValueColumn.Name = "discountDefaultValueColumn";
            this.discountDefaultValueColumn.ReadOnly = true;
            // 
            // discountMinValueColumn
            // 
            this.discountMinValueColumn.DataPropertyName = "MinValue";
            this.discountMinValueColumn.FillWeight = 76.14214F;
            resources.ApplyResources(this.discountMinValueColumn, "discountMinValueColumn");
            this.discountMinValueColumn.Name = "discountMinValueColumn";
            this.discountMinValueColumn.ReadOnly = true;
            // 
            // discountMaxValueColumn
            // 
            this.discountMaxValueColumn.DataPropertyName = "MaxValue";
            this.discountMaxValueColumn.FillWeight = 89.31358F;
            resources.ApplyResources(this.discountMaxValueColumn, "discountMaxValueColumn");
            this.discountMaxValueColumn.Name = "discountMaxValueColumn";
            this.discountMaxValueColumn.ReadOnly = true;
            // 
            // combinationNameColumn
            // 
            this.combinationNameColumn.DataPropertyName = "CombinationType";
            resources.ApplyResources(this.combinationNameColumn, "combinationNameColumn");
            this.combinationNameColumn.Name = "combinationNameColumn";
            this.combinationNameColumn.ReadOnly = true;
            // 
            // exchangeRateTextBox
            // 
            resources.ApplyResources(this.exchangeRateTextBox, "exchangeRateTextBox");
            this.exchangeRateTextBox.Name = "exchangeRateTextBox";
            this.exchangeRateTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.exchangeRateTextBox_Validating);
            this.exchangeRateTextBox.Validated += new System.EventHandler(this.exchangeRateTextBox_Validated);
            // 
            // exchangeRateLabel
            // 
            resources.ApplyResources(this.exchangeRateLabel, "exchangeRateLabel");
            this.exchangeRateLabel.Name = "exchangeRateLabel";
            // 
            // mainTabControl
            // 
            resources.ApplyResources(this.mainTabControl, "mainTabControl");
            this.mainTabControl.Controls.Add(this.discountsTabPage);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            // 
            // endDateLabel
            // 
            resources.ApplyResources(this.endDateLabel, "endDateLabel");
            this.endDateLabel.Name = "endDateLabel";
            // 
            // endDatePicker
            // 
            resources.ApplyResources(this.endDatePicker, "endDatePicker");
            this.endDatePicker.Name = "endDatePicker";
            // 
            // scaleNameLabel
            // 
            resources.ApplyResources(this.scaleNameLabel, "scaleNameLabel");
            this.scaleNameLabel.Name = "scaleNameLabel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // maxBonusSpotsTextBox
            // 
            resources.ApplyResources(this.maxBonusSpotsTextBox, "maxBonusSpotsTextBox");
            this.maxBonusSpotsTextBox.Name = "maxBonusSpotsTextBox";
            this.maxBonusSpotsTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.maxBonusSpotsTextBox_Validating);
            this.maxBonusSpotsTextBox.Validated += new System.EventHandler(this.maxBonusSpotsTextBox_Validated);
            // 
            // maxBonusSpotsLabel
            // 
            resources.ApplyResources(this.maxBonusSpotsLabel, "maxBonusSpotsLabel");
            this.maxBonusSpotsLabel.Name = "maxBonusSpotsLabel";
            // 
            // unlimitedTariffScaleCheckBox
            // 
            resources.ApplyResources(this.unlimitedTariffScaleCheckBox, "unlimitedTariffScaleCheckBox");
            this.unlimitedTariffScaleCheckBox.Name = "unlimitedTariffScaleCheckBox";
            this.unlimitedTariffScaleCheckBox.UseVisualStyleBackColor = true;
            this.unlimitedTariffScaleCheckBox.Click += new System.EventHandler(this.OnCheckUnlimitedTariffScale);
            // 
            // TariffScaleForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.unlimitedTariffScaleCheckBox);
            this.Controls.Add(this.maxBonusSpotsTextBox);
            this.Controls.Add(this.maxBonusSpotsLabel);
            this.Controls.Add(this.scaleNameLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.endDateLabel);
            this.Controls.Add(this.endDatePicker);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.networkNameLabel);
            this.Controls.Add(this.mainTabControl);
            this.Controls.Add(this.frequencyLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.exchangeRateTextBox);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.exchangeRateLabel);
            this.Controls.Add(this.beginDateLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.beginDatePicker);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TariffScaleForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RateSheduleForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.eP)).EndInit();
            this.discountsTabPage.ResumeLayout(false);
            this.discountsTabPage.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discountsGrid)).EndInit();
            this.mainTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Nested Classes (1)

        /// <summary>
        /// Read-only adapter that shapes one DiscountValue into the string columns the grid shows,
        /// keeping a reference to the original for edits and deletion.
        /// </summary>
        private class DiscountItemView
        {
            #region Fields (1)

            private MediaPlanner.ObjectModel.DiscountValue discountValue;

            #endregion Fields

            #region Constructors (1)

            public DiscountItemView(MediaPlanner.ObjectModel.DiscountValue value)
            {
                discountValue = value;
            }

            #endregion Constructors

            #region Properties (5)

            public string Name
            {
                get { return discountValue.Name; }
            }

            /// <summary>
            /// Shows the Title of the apply method object, not the object itself.
            /// </summary>
            public string ApplyMethod
            {
                get { return discountValue.ApplyMethod.Title; }
            }

            public string DefaultValue
            {
                get { return discountValue.DefaultValue.ToString(); }
            }

            public string MinValue
            {
                get { return discountValue.MinValue.ToString(); }
            }

            public string MaxValue
            {
                get { return discountValue.MaxValue.ToString(); }
            }

            #endregion Properties

            #region Methods (3)

            /// <summary>
            /// Hands back the wrapped object itself, not a copy, so changes made through it reach
            /// discountValues.
            /// </summary>
            public MediaPlanner.ObjectModel.DiscountValue GetValue()
            {
                return discountValue;
            }

            /// <summary>
            /// Maps the type's apply kind to a localized label; any value other than Discount or
            /// Margin shows an empty cell. The value must have a non-null Type.
            /// </summary>
            public string ApplyType
            {
                get
                {
                    switch (discountValue.Type.ApplyType)
                    {
                        case DiscountApplyType.Discount:
                            return Resources.Str_Discount;
                        case DiscountApplyType.Margin:
                            return Resources.Str_Margin;
                    }
                    return "";
                }
            }

            /// <summary>
            /// Maps the combination mode to a localized label; any value other than Addition or
            /// Multiplication shows an empty cell.
            /// </summary>
            public string CombinationType
            {
                get
                {
                    switch (discountValue.DiscountCombinationType)
                    {
                        case DiscountCombinationType.Addition:
                            return Resources.Str_Addition;
                        case DiscountCombinationType.Multiplication:
                            return Resources.Str_Multiplication;
                    }
                    return "";
                }
            }

            #endregion Methods
        }

		#endregion Nested classes

        #region Fields (15)

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label beginDateLabel;
        private System.Windows.Forms.DateTimePicker beginDatePicker;
        private System.Windows.Forms.Label frequencyLabel;
        private System.Windows.Forms.Label networkNameLabel;
        private System.Windows.Forms.Button deleteButton;
        /// <summary>
        /// One ErrorProvider shared by the exchange rate, maximum discount and bonus spot boxes.
        /// </summary>
        private System.Windows.Forms.ErrorProvider eP;
        private System.Windows.Forms.ContextMenuStrip gridSelectionMenuStrip;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        /// <summary>
        /// Holds one designer-made discounts tab, plus the show-type tabs added at runtime in
        /// FillElementTypes.
        /// </summary>
        private System.Windows.Forms.TabControl mainTabControl;
        private System.Windows.Forms.TextBox exchangeRateTextBox;
        private System.Windows.Forms.Label exchangeRateLabel;
        private System.Windows.Forms.TabPage discountsTabPage;
        /// <summary>
        /// Read-only, single full-row selection; its rows come from the DiscountItemView list
        /// rebuilt by UpdateDiscountItemsGrid.
        /// </summary>
        private System.Windows.Forms.DataGridView discountsGrid;
        private System.Windows.Forms.TextBox maxDiscountRateTextBox;
        private System.Windows.Forms.Label maxDiscountRateLabel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addDiscountButton;
        private System.Windows.Forms.ToolStripButton editDiscountBtn;
        private System.Windows.Forms.ToolStripButton deleteDiscountBtn;
        private System.Windows.Forms.Label endDateLabel;
        private System.Windows.Forms.DateTimePicker endDatePicker;
        private System.Windows.Forms.Label scaleNameLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox maxBonusSpotsTextBox;
        private System.Windows.Forms.Label maxBonusSpotsLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn discountNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DiscountType;
        private System.Windows.Forms.DataGridViewTextBoxColumn discountApplyMethodColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn discountDefaultValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn discountMinValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn discountMaxValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn combinationNameColumn;
        private System.Windows.Forms.CheckBox unlimitedTariffScaleCheckBox;
		#endregion Fields
	}
}
