/*
 * Implements ImChronos with only an empty constructor and no members of its own.
 */
namespace Solrovan.Sys
{
	class DigiChronosImpl : ImChronos
	{
		public DigiChronosImpl()
		{
		}
	}
}
