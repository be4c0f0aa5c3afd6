namespace DeviceMan
{
    /// <summary>
    /// A flag shared between threads: one side sets State, another polls it. Reads and writes go
    /// through a lock, so a value set on one thread is seen at once on every other.
    /// </summary>
    public class SemaphoreClass
    {
        private readonly object LockObject = new object();
        private bool FState;

        public SemaphoreClass()
        {
            FState = false;
        }

        public bool State
        {
            get { lock (LockObject) { return FState; } }
            set { lock (LockObject) { FState = value; } }
        }
    }
}
