/*
 * Holds the three synchronized match values: owner score, guest score and washer owner. Each value
 * is wrapped so that a write raises a callback only when the value differs. The state travels as
 * three bytes in that order, and Serialize and Deserialize mirror each other. Update copies a
 * received state into the live one field by field.
 */
using System;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class NetworkGameState
    {
        public NetworkGameState()
        {
            OwnerCount = new ChangeableProperty<byte>(0);
            GuestCount = new ChangeableProperty<byte>(0);
            WasherOwner = new ChangeableProperty<PlayerType>(PlayerType.Owner);
        }

        public class ChangeableProperty<T> where T : IComparable
        {
            public Action<T> OnPropertyChanged = newValue => { };
            private T property;

            public ChangeableProperty(T initValue)
            {
                Value = initValue;
            }

            public T Value
            {
                get { return property; }
                set
                {
                    // Equals decides whether the value changed, so writing the same value again is
                    // ignored and no callback fires.
                    if (property.Equals(value) == false)
                    {
                        property = value;
                        OnPropertyChanged(Value);
                    }
                }
            }
        }

        public ChangeableProperty<byte> OwnerCount { get; private set; }
        public ChangeableProperty<byte> GuestCount { get; private set; }
        public ChangeableProperty<PlayerType> WasherOwner { get; private set; }

        public static NetworkGameState Deserialize(byte[] source)
        {
            // Needs at least three bytes, since a shorter array throws IndexOutOfRangeException.
            // The fresh wrappers still hold empty callbacks, so nothing fires while it is filled.
            return new NetworkGameState
            {
                OwnerCount = {Value = source[0]},
                GuestCount = {Value = source[1]},
                WasherOwner = {Value = (PlayerType) source[2]}
            };
        }

        public static void Copy(NetworkGameState source, ref NetworkGameState destination)
        {
            // Assigns the wrapper objects themselves, so destination then shares source's wrappers
            // and their listeners rather than copies of the values.
            destination.OwnerCount = source.OwnerCount;
            destination.GuestCount = source.GuestCount;
            destination.WasherOwner = source.WasherOwner;
        }

        public byte[] Serialize()
        {
            return new[] {OwnerCount.Value, GuestCount.Value, (byte) WasherOwner.Value};
        }

        public void Update(NetworkGameState other)
        {
            // The washer owner is set before the counts, so when both counts differ the owner
            // counter callback fires before the guest's.
            WasherOwner.Value = other.WasherOwner.Value;
            OwnerCount.Value = other.OwnerCount.Value;
            GuestCount.Value = other.GuestCount.Value;
        }
    }
}
