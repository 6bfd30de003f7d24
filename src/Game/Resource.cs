/*
 * A resource type paired with a count; Clone copies both into a new object, so changing one leaves
 * the other as it was.
 */
namespace Game
{
    public class Resource
    {
        public enum eType
        {
            FOOD,
            STONE,
            WOOD,
            GOLD
        }

        public eType Type;
        public int Count;
        public Resource(eType type, int count)
        {
            Type = type;
            Count = count;
        }

        public Resource Clone()
        {
            return new Resource(Type,Count);
        }
    }
}
