/*
 * Holds two public integer counters, free and occupation, both starting at zero.
 */
namespace MediaPlanner
{
    public class BlockDuration
    {
        public int free; 
        public int occupation;

        public BlockDuration()
        {
            this.free = 0; 
            this.occupation = 0;
        }
    }
}
