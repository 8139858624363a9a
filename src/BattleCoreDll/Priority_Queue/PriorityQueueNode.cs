/*
 * A plain data node that holds an index, a priority, an insertion index and a queue position.
 */
namespace BattleCoreDll.Priority_Queue
{
	public class PriorityQueueNode
	{
		public PriorityQueueNode()
		{
		}
		public int idx{ get; set;}

		public double Priority{ get; set;}

		public long InsertionIndex{ get; set;}

		public int QueueIndex{ get; set;}
	}
}
