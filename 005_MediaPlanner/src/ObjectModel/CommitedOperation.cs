/*
 * Serializable pair of a CommitedOperations value and a flag saying whether the operation is used.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	[Serializable]
	public class CommitedOperation
	{
		private CommitedOperations operation;
		bool useOperation;

		public CommitedOperation()
		{
		}

		public CommitedOperation(CommitedOperations operation, bool useOperation)
		{
			this.operation = operation;
			this.useOperation = useOperation;
		}

		public CommitedOperations CommitedOperations
		{
			get { return operation; }
			set { operation = value; }
		}

		public bool OperationUsed
		{
			get { return useOperation; }
			set { useOperation = value; }
		}

		/// <summary>
		/// Maps the four defined operations to localized names.
		/// </summary>
		public string GetOperationName()
		{
			switch (operation)
			{
				case CommitedOperations.FirstOperation:
					return Properties.Resources.Str_FirstCommitedOperations;

				case CommitedOperations.SecondOperation:
					return Properties.Resources.Str_SecondCommitedOperations;

				case CommitedOperations.ThirdOperation:
					return Properties.Resources.Str_ThirdCommitedOperations;
			
				case CommitedOperations.FourthOperation:
					return Properties.Resources.Str_FourthCommitedOperations;

				// Any other value, including one not defined in the enum, yields an empty name.
				default: return string.Empty;
			}
		}
	}
}
