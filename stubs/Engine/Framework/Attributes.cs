// Stand-in for the absent engine: the attributes the serializer and the editor read.
using System;

namespace Engine.Framework
{
    /// <summary>
    /// Keeps a property out of serialization.
    /// </summary>
    public sealed class NonSerializableAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a type the serializer writes and reads.
    /// </summary>
    public sealed class SerializableTypeAttribute : Attribute
    {
    }
}

namespace Engine
{
    /// <summary>
    /// Names the item types the editor offers for a collection property.
    /// </summary>
    public sealed class ItemTypesAttribute : Attribute
    {
        public ItemTypesAttribute(params Type[] types)
        {
        }
    }

    /// <summary>
    /// The range the editor offers for a number property.
    /// </summary>
    public sealed class ValueRangeAttribute : Attribute
    {
        public ValueRangeAttribute(float minimum, float maximum)
        {
        }
    }

    /// <summary>
    /// Marks an angle property edited from 0 to 90 degrees.
    /// </summary>
    public sealed class RightAngleAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks an angle property edited from 0 to 360 degrees.
    /// </summary>
    public sealed class FullAngleAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a property edited as a percentage.
    /// </summary>
    public sealed class PercentageAttribute : Attribute
    {
    }
}

namespace Engine.ObjectSystem
{
    /// <summary>
    /// Marks a component that can be added to a game object.
    /// </summary>
    public sealed class GameObjectComponentAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a component that can be added to a game world.
    /// </summary>
    public sealed class GameWorldComponentAttribute : Attribute
    {
    }
}
