/*
 * Pairs two power definitions that together produce a combo; GetDescription collects these pairs.
 * IsEqual treats the pair as unordered and compares with == in either slot order, so (X,Y) equals
 * (Y,X).
 */
using GartaLix.ObjectSystem.Weapons;
using GartaLix.ObjectSystem.Utils;

namespace GartaLix.ObjectSystem.Model
{
    public class ComboMix
    {
        public PowerDefinition Ingredient1;
        public PowerDefinition Ingredient2;

        public ComboMix(PowerDefinition ingredient1, PowerDefinition ingredient2)
        {
            Ingredient1 = ingredient1;
            Ingredient2 = ingredient2;
        }

        public bool IsEqual(ComboMix target)
        {
            if (Ingredient1 == target.Ingredient1 && Ingredient2 == target.Ingredient2)
                return true;
            if (Ingredient1 == target.Ingredient2 && Ingredient2 == target.Ingredient1)
                return true;
            return false;
        }
    }
}
