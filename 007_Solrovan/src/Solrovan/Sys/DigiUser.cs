/*
 * User account record copied once from a native account struct into managed fields. After
 * construction, every property reads and writes only these managed copies and never the native
 * struct.
 */
namespace Solrovan.Sys
{
	unsafe class DigiUser : IUser
	{
		string _Login;
		string _FullName;
		string _Description;
		int _DbId;
		bool _Disabled;

		/// <summary>
		/// Defaults give empty strings, id 0 and an enabled user, which is what a null native
		/// pointer leaves in place.
		/// </summary>
		void Init()
		{
			_DbId = 0;
			_Login = "";
			_FullName = "";
			_Description = "";
			_Disabled = false;
		}

		public DigiUser()
		{
			Init();
		}

		


		public DigiUser(NATIVE_TYPES.NATIVE.sys__ACC_USER *user)
		{
			Init();
			// A null native user keeps the defaults set by Init instead of throwing.
			if (user == null)
				return;

			_Login = new string(FieldBinder.login(user));
			_FullName = new string(FieldBinder.fullname(user));
			_Description = new string(FieldBinder.description(user));
			// Any nonzero native flag marks the user disabled.
			_Disabled = (FieldBinder.disabled(user)!=0)?true:false;
			_DbId = FieldBinder.dbid(user);
		}

		#region IUser Members

		public string Login
		{
			get 
			{
				return _Login;
			}
			set 
			{
				_Login = value;
			}
		}

		public string FullName
		{
			get 
			{
				return _FullName;
			}
			set 
			{
				_FullName = value;
			}
		}

		public string Description
		{
			get 
			{
				return _Description;
			}
			set 
			{
				_Description = value;
			}
		}

		public int DbId
		{
			get
			{
				return _DbId;
			}
			set
			{
				_DbId = value;
			}
		}

		public bool Disabled
		{
			get
			{
				return _Disabled;
			}
			set
			{
				_Disabled = value;
			}
		}

		#endregion
	}
}
