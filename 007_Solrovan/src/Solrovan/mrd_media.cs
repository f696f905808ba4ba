/*
 * Cursors over a native PARAM_TREE_ELEM tree, plus a value wrapper whose Name copies the element
 * name out. Both cursor classes keep the root, the current node and an AtHead flag. Current yields
 * null before the first move and after Reset. ParamValueEnumer also acts as its own enumerable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solrovan
{
	internal partial class ParamContainerEnumer:IEnumerator, IDisposable
	{
		unsafe private PARAM_TREE_ELEM* RootNode = null;
		unsafe private PARAM_TREE_ELEM* CurrentNode = null;
		private bool AtHead;

		unsafe public ParamContainerEnumer(PARAM_TREE_ELEM* node ) 
		{
			RootNode = node; 
			CurrentNode = null;
			AtHead = true;
		}	

		unsafe public object Current
		{
			get 
			{
				// Wraps the current native node in a new ParamTreeVC on each read, or returns null
				// when no node is current.
				return (CurrentNode != null)?new ParamTreeVC(CurrentNode):null;
			}
		}	

		unsafe public void Reset()
		{
			CurrentNode = null;
			AtHead = true;
		}

		void FinalFree()  { }

		void FreeNative() { }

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

	internal partial class ParamValue : IValue
	{
		unsafe PARAM_TREE_ELEM* Node;
		public unsafe string Name 
		{
			get
			{
				// Name is null when no node is attached, otherwise a managed copy of the native
				// name.
				return (Node != null)?new string(FieldBinder.PARAM_TREE_ELEM_p_tree_elem_name_get(Node)):null;
			}
		}
	}

	internal partial class ParamValueEnumer:IEnumerator, System.Collections.IEnumerable
	{
		unsafe private PARAM_TREE_ELEM* RootNode = null;
		private bool AtHead;
		unsafe private PARAM_TREE_ELEM* CurrentNode;
		
		unsafe public ParamValueEnumer(PARAM_TREE_ELEM* node ) 
			{ RootNode = node; AtHead = true; CurrentNode = null; }	

		unsafe public object Current
		{
			get 
			{
				return (CurrentNode != null)?new ParamValue(CurrentNode):null;
			}
		}	

		unsafe public void Reset()
		{
			AtHead = true;
			CurrentNode = null;
		}

		public IEnumerator GetEnumerator()
		{
			// Returns itself, so every loop over this object shares one position; Reset restarts
			// it.
			return this;
		}
	}						
}
