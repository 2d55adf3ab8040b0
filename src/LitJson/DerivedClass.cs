/*
 * Extends BaseClass with a single public int field, i.
 */
namespace LitJson
{
    public class DerivedClass : BaseClass
    {
        public int i;
    }
}
