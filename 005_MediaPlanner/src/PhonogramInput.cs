/*
 * Opens the dialog for each spot type to create or edit a phonogram. Get and Edit route direct
 * inclusion spots and sponsoring spots to their own forms. Every other type goes to the trailer
 * path. A new trailer is picked from a selection form. An existing trailer is edited through the
 * component's callback table and then reloaded from the data accessor. Each path returns null when
 * the user cancels, and the public methods turn that into false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Forms;
using MediaPlanner.Utilities;
using SimpleSpotShowTypes = MediaPlanner.ObjectModel.SpotType;
using System.Text;

namespace MediaPlanner {
    #region Public Methods

    internal static class PhonogramInput {
        /// <summary>
        /// Each call starts from a fresh Phonogram; the result is null if the dialog is cancelled.
        /// </summary>
        public static Phonogram Get(MediaPlannerControl component, SpotType showType) {
            if (showType == SpotType.DirectInclusionSpot) {
                return GetDirectInclusion(component, new Phonogram(component));
            }

            if (showType == SpotType.SponsoringSpot) {
                return GetSponsoring(component, new Phonogram(component));
            }
            return GetTrailer(component, new Phonogram(component));
        }

        /// <summary>
        /// Edits the given phonogram in place and returns true only when the change was accepted.
        /// </summary>
        public static bool Edit(MediaPlannerControl component, Phonogram phonogram, Control parentControl) {
            if (phonogram.Type.SpotType == SpotType.DirectInclusionSpot) {
                return GetDirectInclusion(component, phonogram) != null;
            }

            if (phonogram.Type.SpotType == SpotType.SponsoringSpot) {
                return GetSponsoring(component, phonogram) != null;
            }
            return CallTrailerProperties(component, phonogram, parentControl) != null;
        }

        /// <summary>
        /// Only simple trailers have properties here; every other spot type returns false without
        /// opening a dialog.
        /// </summary>
        public static bool ShowProperties(MediaPlannerControl component, Phonogram phonogram, Control parentControl) {
            if (phonogram.Type.SpotType != SpotType.SimpleTrailer) {
                return false;
            }
            return CallTrailerProperties(component, phonogram, parentControl) != null;
        }
        #endregion

        #region Private Methods
        private static Phonogram GetSponsoring(MediaPlannerControl component, Phonogram phonogram) {
            
            using (PhonogramForm2 form = new PhonogramForm2(component, phonogram)) {
                if (form.ShowDialog() == DialogResult.OK) {

                    // One log entry is written for each external phonogram, and only after the
                    // user presses OK.
                    foreach (ExternalPhonogram sp in phonogram.GetExternalPhomograms()) {
                        WriteLog(component, sp,Actions.EditSyponsoringSpot);
                    }

                    return phonogram;
                }
            }
            return null;
        }
        /// <summary>
        /// An item that is neither a TextPhonogram nor an ExternalPhonogram is still logged, with
        /// an empty message.
        /// </summary>
        private static void WriteLog(MediaPlannerControl component, IPhonogramItem item, Actions action) {
            StringBuilder logStr = new StringBuilder();
            
            if (item is TextPhonogram) {
                TextPhonogram pg = item as TextPhonogram;
                logStr.AppendFormat("@ Change spot properties @  Text={0}, Duration={1}", pg.Text, pg.Duration.ToString());
            } else if (item is ExternalPhonogram) {
                ExternalPhonogram ep = item as ExternalPhonogram;

                logStr.AppendFormat("@ Change spot properties @  Text={0}, Duration={1}", ep.Text, ep.Duration.ToString());
            }
            
            component.WriteLog(logStr.ToString(), action);
        }
        
        private static Phonogram GetDirectInclusion(MediaPlannerControl component, Phonogram phonogram) {
            using (PhonogramTextInputForm form = new PhonogramTextInputForm(component)) {
                // The items are copied into a list so the first one can be read by index and
                // loaded into the form for editing.
                List<IPhonogramItem> phonograms = new List<IPhonogramItem>(phonogram.InnerPhonograms.Items);
                
                if (phonograms.Count > 0) {
                    form.Item = phonograms[0];
                }
                else {
                    // A new inclusion has no item yet, so the form starts from the default
                    // duration setting divided by 1000.
                    form.Duration = (decimal)(component.Settings.DefaultDirectInclusionDuration/1000);
                }

                if (form.ShowDialog() == DialogResult.OK) {
                    // The existing items are cleared before the single edited item is added, so a
                    // direct inclusion always holds exactly one inner item.
                    phonogram.InnerPhonograms.Clear();
                    
                    IPhonogramItem item = form.Item;
                    WriteLog(component, item,Actions.EditInclusionSpot);

                    phonogram.InnerPhonograms.Add(null, item);
                    // The type is set again on every accept, including an edit of an existing
                    // phonogram.
                    phonogram.Type = SpotShowTypeExt.GetCustomSpotShowType(component.SpotShowTypes, (int)SimpleSpotShowTypes.DirectInclusionSpot);

                    return phonogram;
                }
            }
            return null;
        }

        private static Phonogram GetTrailer(MediaPlannerControl component, Phonogram phonogram) {
            using (ExternalPhonogramsSelectForm form = new ExternalPhonogramsSelectForm(component, false)) {
                if (form.ShowDialog() == DialogResult.OK) {
                    // The type is set before the selection is checked. If the user presses OK with
                    // nothing selected, the passed phonogram's type still changes, but null is
                    // returned.
                    phonogram.Type = SpotShowTypeExt.GetCustomSpotShowType(component.SpotShowTypes, (int)SimpleSpotShowTypes.SimpleTrailer);
                    
                    var array = new List<IPhonogramItem>(form.SelectedPhonograms);
                    // Only the first selected item is used; any further selections are ignored.
                    IPhonogramItem spot = array.Count > 0 ? array[0] : null;

                    if (spot != null) {
                        phonogram.InnerPhonograms.Clear();

                        phonogram.InnerPhonograms.Add(null, spot);

                        return phonogram;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Finds the first ExternalPhonogram and its position, lets the external editor change it,
        /// and puts the reloaded copy in its place.
        /// </summary>
        public static Phonogram CallTrailerProperties(MediaPlannerControl component, Phonogram phonogram, Control parentControl) {
            ExternalPhonogram spot = null;
            int index = 0;
            foreach (IPhonogramItem item in phonogram.InnerPhonograms.Items) {
                if (item is ExternalPhonogram)
                {
                    spot = item as ExternalPhonogram;
                    break;
                }
                // The index counts only the items before the match, so it equals the match's
                // position for the indexer used below.
                index++;
            }

            if (spot != null) {
                // The editor receives the parent window handle and the spot id; it returns true
                // only when the spot was changed.
                bool isEdit = component.CallbackTable.EditTrailer(parentControl.Handle.ToInt32(), spot.Id);
                if (isEdit) {
                    // The spot is read again from the data accessor so that the changes made in
                    // the external editor are picked up.
                    ExternalPhonogram editSpot = component.DataAccessor.GetExternalPhonogram(spot.Id);

                    // A log entry is written only when the reloaded duration differs from the
                    // phonogram's current duration.
                    if (editSpot.Duration != phonogram.Duration) {
                        component.WriteLog(string.Format("@ Change spot duration @ Spot={0}({1}), Duration={2}", editSpot.Id, editSpot.Text, editSpot.Duration), Actions.EditSpotDuration);
                    }

                    phonogram.InnerPhonograms[index].Value = editSpot;
                    return phonogram;
                }
            }

            // Returns null when there is no external item or when the editor reports no change.
            return null;
        }
        #endregion
    }
}
