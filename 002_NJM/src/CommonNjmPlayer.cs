/*
 * Holds a player's state as a data contract named by ConstName.PlayerName in the shared contract
 * namespace: the layout list, current layout and page, playing buttons, slider position, refresh
 * flag, PFL choice and device names. Each state property is a plain auto-property, so setting one
 * runs no other code and raises no event.
 */
using System;
using System.Collections.Generic;
using NJM.Model;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace NJM {

	/// <summary>
	/// The known types let the data contract serializer write and read these concrete classes when
	/// they sit behind the interface-typed members, such as CurrentLayout, PlayingButtons and the
	/// items of Data.
	/// </summary>
	[KnownType(typeof(CommonJmLayout))]
	[DataContract(Namespace = ConstName.DataContractNamespace, Name = ConstName.PlayerName)]
	[KnownType(typeof(LayoutInfo))]
	[KnownType(typeof(CommonJmPlayingState))]
	[KnownType(typeof(CommonPlayingButton))]
	[KnownType(typeof(NamedUnique))]
	public class CommonNjmPlayer : NamedUnique, IPlayer {
		[DataMember]
		public IEnumerable<ILayoutInfo> Data {
			get;
			set;
		}

		[DataMember]
		public ILayout CurrentLayout {
			get;
			set;
		}

		[DataMember]
		public string CurrentPageId {
			get;
			set;
		}

		[DataMember]
		public IPlayingState PlayingButtons {
			get;
			set;
		}

		[DataMember]
		public float SliderPosition {
			get;
			set;
		}
    
		[DataMember]
		public bool NeedToRefresh {
			get;
			set;
		}

		/// <summary> Прослушивать в PFL или нет. </summary>
		[DataMember]
		public bool IsPFL {
			get;
			set;
		}

		[DataMember]
		public string AirDevice {
			get;
			set;
		}

		[DataMember]
		public string PFLDevice {
			get;
			set;
		}
    
		public void RefreshCurrentLayout() {
			throw new NotImplementedException();
		}

		public void ClickButton(string button_id) {
			throw new NotImplementedException();
		}

		public void Stop() {
			throw new NotImplementedException();
		}

		public void SetLayout(string layout_id) {
			throw new NotImplementedException();
		}

		public void LoadLayout( ILayout layout ) {
			throw new NotImplementedException();
		}

		public void SetPage(string page_id) {
			throw new NotImplementedException();
		}

		public void SetSliderPosition(float pos) {
			throw new NotImplementedException();
		}
		
		public SjmPlayerSettings GetSjmPlayerSettings() {
			throw new NotImplementedException();
		}

		public void SetSjmPlayerSettings(SjmPlayerSettings settings) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Not a data member, so serialization drops it and a deserialized player has it null.
		/// </summary>
		public string StateDescription {
			get;
			set;
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}

}
