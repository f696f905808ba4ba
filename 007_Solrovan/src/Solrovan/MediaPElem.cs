/*
 * Managed view over one native tl__P_ELEM media element. Most properties read or write the native
 * fields directly through the PElem pointer. Others go through FieldBinder or NATIVE_TYPES
 * accessors that reinterpret parts of the struct. Strings are copied out as new managed strings,
 * and native attribute linked lists become List<AttributeValue>. Clone, file-info loading,
 * serialization and import hand the pointer to MediaUtils. Dispose frees the native element only
 * when Destroy is set and clears PElem in every case.
 */
using System;
using System.Collections.Generic;

namespace Solrovan
{
	using Solrovan.ExtProperty;

	/// <summary>
	/// Managed timed segment representation
	/// </summary>
	unsafe partial class MediaPElem : NcNodeVC, IMediaElem
	{
		#region Fields

		/// <summary>
		/// Every property dereferences this pointer without a null check except DynamicData, so
		/// property access after Dispose (which nulls it) is not guarded.
		/// </summary>
		NATIVE_TYPES.NATIVE.tl__P_ELEM* PElem = null;
		/// <summary>
		/// When true, FreeNative releases the native element; otherwise the native memory is left
		/// to whoever owns it.
		/// </summary>
		bool Destroy = false;

		#endregion //Fields

		#region Methods
		internal NATIVE_TYPES.NATIVE.tl__P_ELEM* GetPElem()
		{
			return this.PElem;
		}

		/// <summary>
		/// Copies name, database id and position from one native attribute value into an existing
		/// managed object; dst must not be null.
		/// </summary>
		internal void ToManagedAttribVal(
			PH_ATTRIB_VAL *src,
			AttributeValue dst)
		{
			dst.Name = new string (FieldBinder.PH_ATTRIB_VAL_getname(src));
			dst.DbId = FieldBinder.PH_ATTRIB_VAL_getdbid(src);
			dst.JMPosition = FieldBinder.PH_ATTRIB_VAL_getjmposition(src);
		}
		#endregion //Methods

		#region IMediaElem Members

		public MediaType Type
		{
			set{	PElem -> f__type = value; }
		}

		public uint DbId
		{
			// The casts reinterpret bits rather than range-check: a native id of -1 reads as
			// 4294967295, and setting 3000000000 stores a negative int.
			get { return (uint)PElem-> f__id; }
			set { PElem-> f__id = (int)value;}
		}

		public long ModifyFT
		{
			get { return (long)PElem-> f__modify_ft; }
			set { PElem-> f__modify_ft = value;}
		}

		public uint SamplingFrequency
		{
			get { return (uint)FieldBinder.FONO_INFO_GET_mp3_sampling_frequency_offset(PElem); }
		}

		public string Name
		{
			get{ return new string(NATIVE_TYPES.NATIVE.tl__bjFONO_STRING_INFO_name_g((FONO_STRING_INFO*)&PElem->_name)->p_buf); }
		}
		
		public string Comment
		{
			// Uses the same _name base address as Name; the native accessor selects the comment
			// part of that string-info block.
			get{ return new string(NATIVE_TYPES.NATIVE.tl__bjFONO_STRING_INFO_comment_g((FONO_STRING_INFO*)&PElem->_name)->p_buf); }
		}
		
		public string FileName
		{
			get{ return new string(NATIVE_TYPES.NATIVE.tl__bjFONO_INFO_file_name_g(PElem)->p_buf); }
		}
		
		public string IdNumber
		{
			// new string(char*) copies up to the first null character, so the native buffer must
			// be null-terminated.
			get{ return new string((char *)PElem->_id_number); }
		}

		public uint IdInScheduleBlock
		{
			get{ return (uint)PElem->_id_in_schedule_block; }
		}

		public PhonoTypes PhonoType
		{ 
			set{ NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_channel_code_s((FONO_INFO *)PElem, (uint)value); }
		}

		public uint RemoteCmd
		{
			get { return (uint)PElem-> _remote_cmd; }
			set { PElem-> _remote_cmd = (int)value;}
		}

		public TypeCmd Cmd
		{
			set{PElem-> f__cmd = value; }
		}

		public TypeCmd2 Cmd2
		{
			set{ PElem-> f__cmd2 = value; }
		}

		public float MaxLvl
		{
			get {return (float)PElem-> _maximum_level;}
			set {PElem-> _maximum_level = value;}
		}

		public bool MaxLvlOk
		{
			get {return (PElem-> maximum_level_ok != 0);}
			// Stored as 1 or 0, while any nonzero native value reads back as true.
			set { PElem-> maximum_level_ok = (value)? 1: 0;}
		}

		public float Gain
		{
			get{return NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_gain_g((FONO_INFO *)PElem);}
			set{ NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_gain_s((FONO_INFO *)PElem, value); }
		}

		public float Loudness
		{
			get { return (float)PElem->_loudness; }
			set { PElem->_loudness = value; }
		}

		public uint RadioID
		{
			get { return (uint)PElem-> _radio_id; }
			set { PElem-> _radio_id = (int)value;}
		}

		public string Rds
		{
			get { return new string((char*)PElem->_rds); }
		}

		public string LcCode
		{
			get { return new string((char *)PElem->_lc_code); }
		}

		public string Publisher
		{
			get{ return new string((char *)PElem->_publisher); }
		}
		
		public string CDId
		{
			get { return new string((char *)PElem->_cdid); }
		}

		public uint CDTrackId
		{
			get { return (uint)PElem-> _cdtrackid; }
			set { PElem-> _cdtrackid = (int)value;}
		}

		public string FullMediaId
		{
			get { return new string ( MediaUtils.GetFMId(PElem)); }
		}

		public uint DDB_ID
		{
			get{ return (uint)PElem->_ddb_id; }
			set{ PElem->_ddb_id = (int)value; }
		}

		public long DdbTmStamp
		{
			get{return(long)PElem->_ddb_tm_stamp; }
			set{PElem->_ddb_tm_stamp = value; }
		}

		public string DDB_Owner
		{
			get{ return new string((char*)PElem->_ddb_owner); }
		}

		public string OwnerName
		{
			get{return new string((char*)PElem->_owner_name); }
		}

		public Mood Mood
		{
			set{PElem->_mood = value; }
		}

		public int Energy
		{
			get{return PElem->_energy;}
			set
			{
				PElem->_energy = value;
			}
		}

		public Tempo TempoStart
		{
			set{PElem->_tempo_start = value; }
		}

		public Tempo TempoEnd
		{
			set{PElem->_tempo_end = value; }
		}

		public int TextureStart
		{
			get{return PElem->_texture_start; }
			set{PElem->_texture_start = value; }
		}

		public int TextureEnd
		{
			get{return PElem->_texture_end; }
			set{PElem->_texture_end = value; }
		}

		public int FadeIn
		{
			// FadeIn, FadeOut and StartNext all view the struct at _fade_in as a FONO_LABEL_INFO
			// and let the binder pick the field.
			get{ return FieldBinder.FONO_LABEL_INFO_FADE_IN_g((FONO_LABEL_INFO*)&PElem->_fade_in); }
			set{ FieldBinder.FONO_LABEL_INFO_FADE_IN_s((FONO_LABEL_INFO*)&PElem->_fade_in, value); }
		}

		public int FadeOut
		{
			get{ return FieldBinder.FONO_LABEL_INFO_FADE_OUT_g((FONO_LABEL_INFO*)&PElem->_fade_in); }
			set{ FieldBinder.FONO_LABEL_INFO_FADE_OUT_s((FONO_LABEL_INFO*)&PElem->_fade_in, value); }
		}

		public int StartNext
		{
			get{ return FieldBinder.FONO_LABEL_INFO_START_NEXT_g((FONO_LABEL_INFO*)&PElem->_fade_in); }
			set{ FieldBinder.FONO_LABEL_INFO_START_NEXT_s((FONO_LABEL_INFO*)&PElem->_fade_in, value); }
		}

		public int StartTime
		{
			get{return PElem->_start_time; }
			set{PElem->_start_time = value; }
		}
		
		public int PlanStartTime
		{
			get{return PElem->_plan_start_time; }
			set{PElem->_plan_start_time = value; }
		}

		public int PlanSize
		{
			get{ return NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_plan_size_g((FONO_INFO*)PElem); }
			set{ NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_plan_size_s((FONO_INFO*)PElem, value); }
		}

		public int? Version
		{
			get
			{
				// The native null flag is checked first; only a non-null value is converted to
				// int.
				if (NATIVE_TYPES.NATIVE.tl__bjNullable_issNULL((NULLABLE *)&PElem->_version) != 0)
					return null;
				else
					return NATIVE_TYPES.NATIVE.tl__bjNullable_operator_MT_int_subM_MG((NULLABLE *)&PElem->_version);
			}
		}

		// Helper function
		protected unsafe List<AttributeValue> GetAttribValues(PH_ATTRIB *attrib)
		{
			PH_ATTRIB_VAL *attrib_val;
			AttributeValue av;
			List<AttributeValue> attrib_values = null;
			av = null;
			// Returns null, not an empty list, when the attribute is missing or has no values, so
			// callers of Category, Artist, Author and GetAttibuteValues must handle null.
			if (attrib == null || attrib->f__jmVal == null)
				return null;
			attrib_values = new List<AttributeValue>();
			attrib_val = attrib->f__jmVal;
			// Walks the native linked list through next pointers until null, keeping native order:
			// three linked values give a three-item list.
			while (attrib_val != null)
			{
				av = new AttributeValue();
				ToManagedAttribVal(attrib_val, av);
				attrib_values.Add(av);

				attrib_val = (PH_ATTRIB_VAL *)(attrib_val->next);
			}
			return attrib_values;
		}

		public List<AttributeValue> Category
		{
			get 
			{
				return GetAttribValues(FieldBinder.category((FONO_STRING_INFO*)&PElem->_name));
			}
			set
			{
				// The getter reads a dedicated native field, but the setter goes through the
				// generic attribute path keyed by the Attributes.Category id.
				SetAttribValues(new Attribute((uint)Attributes.Category), value);
			}
		}

		public List<AttributeValue> Artist
		{
			get 
			{
				return GetAttribValues(FieldBinder.artist((FONO_STRING_INFO*)&PElem->_name));
			}
			set
			{
				SetAttribValues(new Attribute((uint)Attributes.Artist), value);
			}
		}

		public List<AttributeValue> Author
		{
			get 
			{
				return GetAttribValues(FieldBinder.author((FONO_STRING_INFO*)&PElem->_name));
			}
			set
			{
				SetAttribValues(new Attribute((uint)Attributes.Author), value);
			}
		}

		public List<AttributeValue> GetAttibuteValues(Attribute attrib)
		{
			// Looks the attribute up by its DbId within the element's _attrib collection.
			return GetAttribValues(FieldBinder.attrib((PH_ATTRIBS*)&PElem->_attrib, attrib.DbId));
		}

		public void SetAttibuteValues(Attribute attribute, List<AttributeValue> attib_values)
		{
			SetAttribValues(attribute, attib_values);
		}


		public Markup CurrentMarkup
		{
			get
			{
				NATIVE_TYPES.NATIVE.tl__P_ELEM* pel = this.PElem;
				return(Solrovan.Markup) NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_CurrentMarkup_g((FONO_INFO *)pel);
				}
		}

		public bool[][] DayTimeRestriction
		{
			get 
			{
				// Builds a fresh 7 by 24 grid on each read; a nonzero native cell such as
				// _time_table[2,13] becomes restr[2][13] == true.
				bool[][] restr = new bool[7][];
				for (int i = 0; i<7; ++i)
				{
					bool[] ar = new bool[24];
					restr[i] = ar;		
					for (int j = 0; j < 24; ++j)
					{
						ar[j] = (PElem->_time_table[i,j] != 0)?true:false;
					}
				}//for
				return restr; 
			}
			set
			{ 
				// value must have at least 7 rows of at least 24 entries; a shorter row throws
				// IndexOutOfRangeException after earlier cells have already been written.
				for (int i = 0; i < 7; ++i)
				{
					for (int j = 0; j < 24; ++j)
					{
						PElem->_time_table[i,j] = value[i][j]?(sbyte)1:(sbyte)0;
					}
				}//for
			} 
		}

		#endregion

		#region TimedSegment Members

		public object Clone()
		{
			// The clone wraps a full native copy and passes true as the destroy argument, so
			// disposing the clone frees only its own copy.
			return new MediaPElem(MediaUtils.MediaElemFullCopy(this.PElem), true);
		}

		public bool LoadFileInfo()
		{
			// A nonzero native result is reported as success.
			return MediaUtils.LoadFileInfoProperty(PElem, 0,0,1,1,0) != 0;
		}

		public void SaveTo(IValueContainer dst,ISerializeOptions options)
		{
			MediaUtils.SerializePElem(this.PElem, dst, options);
		}

		public void ImportFrom(IMediaElem mediaElem, bool audio_marks)
		{
			MediaPElem realizData = null;
			// A non-MediaPElem argument throws InvalidCastException here; a null argument passes
			// the cast and then fails on GetPElem.
			realizData = (MediaPElem)mediaElem;
			MediaUtils.ImportMediaInfoProperty(PElem,realizData.GetPElem(),audio_marks);
		}

		public Solrovan.ExtProperty.IExtPropertyContainer DynamicData
		{
			get
			{
				// Returns null once the element has been disposed and PElem cleared.
				return (PElem == null)?null:(IExtPropertyContainer)ModelTool.ValueToObject((IntPtr)MediaUtils.GetDynamicData(PElem));
			}
		}

		#endregion

		#region IMRDDoc Members

		void FinalFree() { }

		void FreeNative()
		{
			// The pointer is cleared even when not freed, so a repeated Dispose never frees the
			// same native element twice.
			if (Destroy && this.PElem != null)
				NATIVE_TYPES.NATIVE.tl__bjMRDFONO_INFO_FREE((FONO_INFO *)this.PElem);
			this.PElem = null;
		}
		#endregion IMRDDoc Members

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
		#region [Workaround VS Performance impact about Finalizable Types in Generics]
		// Only explicit disposal can free the native element, because FinalFree is empty;
		// base.Dispose runs in finally on both paths.
		if (disposing) 
		{
			try
			{
				FreeNative();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			try
			{
				FinalFree();
			}
			finally
			{
				base.Dispose(false);
			}
		}
		#endregion //[Workaround VS Performance impact about Finalizable Types in Generics]
		}
		#endregion //IDisposable Members
	}
}
