/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace AssemblyCSharp
{
	public class HistoryManager
	{
		public HistoryManager ()
		{
		}
	}
}
