/*
 * Wraps one SyncEventType value, which is set at construction and can only be read afterwards.
 */
namespace MediaPlanner.ObjectModel {
    public class SyncEvent {
        private SyncEventType syncEventType;

        public SyncEvent(SyncEventType eventType) {
            this.syncEventType = eventType;
        }

        public SyncEventType SyncEventType {
            get { return syncEventType; }
        }
    }
}
