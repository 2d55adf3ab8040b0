/*
 * Holds one named stat's old and new value as text, plus a changed flag.
 */
namespace Shop {
    [System.Serializable]
    public class ItemUpgradeStat {
        public string Name;
        public string OldValue;
        public string NewValue;

        public bool Changed;
    }
}
