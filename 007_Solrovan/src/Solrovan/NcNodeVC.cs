/*
 * Base value container over a native NC_NODE tree, holding a container name, the root pointer and
 * a destroy-on-dispose flag. The finalizer and Dispose both end in Free. GetNodesCount and
 * ContainerName refuse to work without a root. The nested enumerators wrap native reference
 * cursors and use an AtHead flag, so the first MoveNext tests the current position instead of
 * advancing.
 */
using System;
using System.Collections.Generic;

namespace Solrovan
{
	internal partial class NcNodeVC:IValueContainerXmlSerialize, IValueContainer2, IDisposable
	{
		#region Fields

		protected string nodeName;
		unsafe protected NC_NODE* RootNode;
		/// <summary>
		/// Set only by the three-argument constructor; the two-argument constructor leaves it
		/// false.
		/// </summary>
		protected bool destroyOnDispose;

		#endregion

		#region Construction, destruction

		unsafe public NcNodeVC(string name, NC_NODE* root)
			: base()
		{
			nodeName = name;
			RootNode = root;
			destroyOnDispose = false;
		}

		unsafe public NcNodeVC(string name, NC_NODE* root, bool destroy)
			: base()
		{
			nodeName = name;
			RootNode = root;
			destroyOnDispose = destroy;
		}

		/// <summary>
		/// The finalizer runs Dispose(false); Dispose() suppresses it after explicit cleanup so
		/// Free is not reached twice through this path.
		/// </summary>
		~NcNodeVC() { Dispose(false); }

		void FinalFree()  { Free(); }

		void FreeNative() { Free(); }

		#endregion

		#region Methods

		unsafe public int GetNodesCount()
		{
			// A missing root is reported as a DigiException rather than being counted as zero
			// nodes.
			if (RootNode == null) throw new DigiException("NcNodeVC. No Root set");
			return (int)ModelTool.NCountFromTree(RootNode);
		}
		#endregion

		#region Properties

		public virtual string ContainerName
		{ 
			get
			{
				unsafe
				{
					// The stored name is returned only while a root is set.
					if (RootNode == null) throw new DigiException("NcNodeVC. No Root set"); 
					return this.nodeName;
				}
			}
		}

		public virtual System.Collections.IEnumerable Values
		{
			get
			{
				return new EnumerableValues(this);
			}
		}

		#endregion

		#region Inner classes

		protected partial class Enumer : System.Collections.IEnumerator, IDisposable
		{
			unsafe private NC_NODE_REF* Ref=null;
			private bool AtHead = true;

			#region IEnumerator Members

			unsafe public virtual bool MoveNext()
			{
				// With AtHead set, the first call tests the start position without moving; for a
				// one-value cursor, MoveNext returns true first, then advances and returns false.
				if (!AtHead) ModelTool.MoveNextValue(Ref);
				AtHead = false;
				return (ModelTool.PositionValue(Ref)!=0);
			}

			unsafe public virtual void Reset()
			{
				// Rewinds the native cursor and restores AtHead so the next MoveNext again tests
				// the first position.
				ModelTool.NCRefToStart(Ref);
				AtHead = true;
			}

			#endregion

			#region Construction - destruction

			public Enumer() { }

			void FinalFree()  { Free(); }

			void FreeNative() { Free(); }

			unsafe protected virtual void Free() 
			{ 
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing) 
					FreeNative(); 
				else
					FinalFree();
			}

			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}

			#endregion
		}

		unsafe protected partial class NcNodeValue: IValue, IDisposable
		{
			NcNodeVC Container = null;
			NC_VAL_REF* ValRef = null;
			public virtual object Value 
			{
				get 
				{
					// Reading Value throws DigiException when the reference is missing or the
					// native side reports it invalid.
					if (ValRef != null && ModelTool.OKValueRef(ValRef)!=0) 
						return NcNodeVC.ValRefToObject(ValRef);
					else
						throw new DigiException("Empty NC_VAL_REF reference");
				}
			}
			void FinalFree()  { DeleteThis(); }

			void FreeNative() { DeleteThis(); }

			protected virtual void Dispose(bool disposing)
			{
				if (disposing) 
					FreeNative(); 
				else
					FinalFree();
			}

			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}
		}

		protected partial class EnumerableValues : System.Collections.IEnumerable 
		{
			NcNodeVC Container;
			public EnumerableValues(NcNodeVC cont){Container = cont;}
		}

		unsafe protected class ValueEnumer:System.Collections.IEnumerator, IDisposable
		{
			NcNodeVC Container;
			unsafe NC_VAL_REF *Ref;
			bool AtHead = true;
			
			public virtual object Current
			{
				get 
				{
					// Each read of Current builds a new NcNodeValue over the same shared cursor.
					return new NcNodeValue(Container, Ref);
				}
			}

			unsafe public virtual bool MoveNext()
			{
				if(!AtHead) ModelTool.MoveNextNCValue(Ref);
				AtHead = false;
				// Unlike Enumer, a position counts as valid only when the native check returns a
				// positive value.
				return (ModelTool.OKValueRef(Ref) > 0);
			}

			unsafe public virtual void Reset()
			{
				ModelTool.ValRefToStart(Ref);
				AtHead = true;
			}

			public ValueEnumer() { Reset(); }

			void FinalFree()  { Free(); }

			void FreeNative() { Free(); }

			unsafe protected virtual void Free()
			{ 
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing) 
					FreeNative(); 
				else
					FinalFree();
			}

			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}
		}

		#endregion

		protected virtual void Dispose(bool disposing)
		{
		#region [Workaround VS Performance impact about Finalizable Types in Generics]
		// Both branches reach Free, so explicit and finalizer disposal release the same way.
		if (disposing) 
			FreeNative(); 
		else
		{
			FinalFree();
		}
		#endregion //[Workaround VS Performance impact about Finalizable Types in Generics]
		}
		
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	
	}						
}
