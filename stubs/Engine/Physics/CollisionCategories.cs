// Stand-in for the absent engine: collision categories and filters of the physics world.
using System;

namespace Engine.Physics
{
    [Flags]
    public enum CollisionCategories
    {
        Category0 = 1 << 0,
        Category1 = 1 << 1,
        Category2 = 1 << 2,
        Category3 = 1 << 3,
        Category4 = 1 << 4,
        Category5 = 1 << 5,
        Category6 = 1 << 6,
        Category7 = 1 << 7,
        Category8 = 1 << 8,
        Category9 = 1 << 9,
        Category10 = 1 << 10,
        Category11 = 1 << 11,
        Category12 = 1 << 12,
        Category13 = 1 << 13,
        Category14 = 1 << 14,
        Category15 = 1 << 15,

        // Names the game gives some categories.
        C = Category11,
        AiRayCast = Category5,
        StaticGeometry = Category1,
        DynamicGeometry = Category8,
        Printer = Category10,
        Spawner = Category14
    }

    [Flags]
    public enum CollisionFilters
    {
        Zombie = CollisionCategories.Category11
    }
}
