/*
 * Checks that the protected structs act like the plain types they hold (arithmetic, wrapping,
 * overflow, equality, exact float and decimal bits, null and empty arrays, defaults) and that
 * their private fields never hold the plain value. Fields reads the stored fields by reflection,
 * which is how the key tests see what sits in memory. Two tests set the static
 * Protector.RandomKeys and put it back to true in finally, so the other tests keep running under
 * random keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ProtectedVariables.Tests
{
    // One class, so the tests that change the static Protector.RandomKeys never run side by side.
    public class ProtectedTests
    {
        /// <summary>
        /// Reads each non-public instance field in declaration order, so comparing two of these
        /// arrays compares the stored keys, not the values they decode to.
        /// </summary>
        private static object[] Fields(object protectedValue) => protectedValue.GetType()
            .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Select(field => field.GetValue(protectedValue)).ToArray();

        [Fact]
        public void IntCountsLikeAnInt()
        {
            ProtectedInt score = 40;
            score++;
            // Trace: 40 becomes 41 after ++, then 41 + 2 - 1 * 2 = 41.
            score = score + 2 - new ProtectedInt(1) * 2;
            Assert.Equal(41, (int)score);
            // Integer division truncates toward zero, so -7 / 2 is -3, not -4.
            Assert.Equal(-3, (int)(new ProtectedInt(-7) / 2));
            Assert.Equal("00041", score.ToString("D5", null));
        }

        [Fact]
        public void LongCountsLikeALong()
        {
            // 5_000_000_000 is beyond int range, so this checks that all 64 bits survive; after --
            // it is 4_999_999_999, and doubled it is 9_999_999_998.
            ProtectedLong gold = 5_000_000_000L;
            gold--;
            Assert.Equal(9_999_999_998L, (long)(gold + gold));
            Assert.True(gold == 4_999_999_999L);
        }

        [Fact]
        public void FloatComputesLikeAFloat()
        {
            ProtectedFloat health = 100f;
            health = health - 12.5f;
            // 100 - 12.5 = 87.5, and halved that is 43.75.
            Assert.Equal(43.75f, (float)(health / 2));
            // Float division by zero gives infinity and does not throw.
            Assert.Equal(float.PositiveInfinity, (float)(health / 0f));
            Assert.Equal("87.50", health.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void DecimalComputesLikeADecimal()
        {
            ProtectedDecimal price = 1.5m;
            // Decimal keeps its scale: 1.5 * 2 is 3.0 with one decimal place, and "G" prints that
            // trailing zero.
            Assert.Equal("3.0", (price * 2m).ToString("G", System.Globalization.CultureInfo.InvariantCulture));
            Assert.True(price == 1.50m);
            ProtectedDecimal max = decimal.MaxValue;
            // decimal.MaxValue + 1 cannot be represented, so ++ must throw instead of wrapping.
            Assert.Throws<OverflowException>(() => max++);
        }

        [Fact]
        public void ByteWrapsLikeAByte()
        {
            ProtectedByte level = 255;
            // Like byte, 255 + 1 wraps to 0, and 16 * 16 = 256 wraps to 0 as well.
            level++;
            Assert.Equal(0, (byte)level);
            Assert.Equal(3, (byte)(new ProtectedByte(7) / 2));
            Assert.Equal(0, (byte)(new ProtectedByte(16) * 16));
        }

        [Fact]
        public void CharStepsLikeAChar()
        {
            ProtectedChar grade = 'A';
            grade++;
            Assert.Equal('B', (char)grade);
            Assert.Equal('A', (char)(grade - (char)1));
            Assert.Equal("B", grade.ToString());
        }

        [Fact]
        public void BoolNegatesAndCombines()
        {
            ProtectedBool alive = true;
            ProtectedBool dead = !alive;
            Assert.False(dead);
            Assert.False(alive & dead);
            Assert.True(alive | dead);
            Assert.True(dead != alive);
        }

        [Fact]
        public void ByteArrayIndexesAndComparesContents()
        {
            ProtectedByteArray save = new byte[] { 1, 2, 3 };
            save[1] = 20;
            Assert.Equal(20, save[1]);
            // Equality compares the contents: the same length and the same bytes, so the longer
            // array and null both count as unequal.
            Assert.True(save == new byte[] { 1, 20, 3 });
            Assert.False(save == new byte[] { 1, 20, 3, 0 });
            Assert.False(save == (byte[])null);
        }

        [Fact]
        public void HashSetFindsAnEqualByteArray()
        {
            // A different array instance is passed in, so the lookup only succeeds if the hash and
            // equality both come from the bytes.
            var saves = new HashSet<ProtectedByteArray> { new byte[] { 4, 5 } };
            Assert.True(saves.Contains(new byte[] { 4, 5 }));
        }

        [Fact]
        public void FloatAndDecimalSpecialValuesComeBackExactly()
        {
            foreach (var value in new[] { float.NaN, -0f, float.PositiveInfinity, float.NegativeInfinity, float.Epsilon })
            {
                // Compares bit patterns, so a lost sign on -0f or a changed NaN would fail even
                // where value equality would pass.
                Assert.Equal(BitConverter.SingleToInt32Bits(value), BitConverter.SingleToInt32Bits(new ProtectedFloat(value)));
            }
            foreach (var value in new[] { 1.50m, -0.001m, decimal.MaxValue, decimal.MinValue, 0.0000000000000000000000000001m })
            {
                // GetBits includes the scale, so 1.50m must come back as 1.50m and not as 1.5m.
                Assert.Equal(decimal.GetBits(value), decimal.GetBits(new ProtectedDecimal(value)));
            }
        }

        [Fact]
        public void NullAndEmptyArraysStayAsTheyWere()
        {
            // Null stays null, and both key arrays are null as well, as Protector.EncryptByteArray
            // leaves them.
            var nothing = new ProtectedByteArray(null);
            Assert.Null(nothing.Value);
            Assert.All(Fields(nothing), Assert.Null);
            Assert.True(nothing == default(ProtectedByteArray));

            ProtectedByteArray empty = new byte[0];
            Assert.Empty(empty.Value);
            Assert.False(empty == nothing);

            ProtectedByteArray blob = new byte[] { 9 };
            // Value builds a new array on each read, so a write to it leaves the stored bytes
            // unchanged and blob[0] stays 9.
            blob.Value[0] = 1;
            Assert.NotSame(blob.Value, blob.Value);
            Assert.Equal(9, blob[0]);
        }

        [Fact]
        public void DefaultStructsReadAsZero()
        {
            Assert.Equal(0, default(ProtectedInt).Value);
            Assert.Equal(0L, default(ProtectedLong).Value);
            Assert.Equal(0f, default(ProtectedFloat).Value);
            Assert.Equal(0m, default(ProtectedDecimal).Value);
            Assert.Equal(0, default(ProtectedByte).Value);
            Assert.Equal('\0', default(ProtectedChar).Value);
            Assert.False(default(ProtectedBool).Value);
            Assert.Null(default(ProtectedByteArray).Value);
        }

        public static IEnumerable<object[]> Protected => new[]
        {
            new object[] { new ProtectedInt(12345) },
            new object[] { new ProtectedLong(-123456789012L) },
            new object[] { new ProtectedFloat(-2.5f) },
            new object[] { new ProtectedDecimal(1.50m) },
            new object[] { new ProtectedByteArray(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }) },
        };

        [Theory]
        [MemberData(nameof(Protected))]
        public void HeldKeyGivesEqualFieldsAndReEncryptGivesNewOnes(IProtected value)
        {
            var type = value.GetType();
            var plain = type.GetProperty("Value").GetValue(value);
            // Under random keys, a second instance holding the same value gets fresh keys, so its
            // fields differ.
            Assert.NotEqual(Fields(value), Fields(Activator.CreateInstance(type, plain)));

            // With the held key, equal values give equal fields; ReEncrypt must still change them
            // while keeping the value, and must not switch RandomKeys back on.
            Protector.RandomKeys = false;
            try
            {
                var held = (IProtected)Activator.CreateInstance(type, plain);
                var heldFields = Fields(held);
                Assert.Equal(heldFields, Fields(Activator.CreateInstance(type, plain)));

                held.ReEncrypt();
                Assert.NotEqual(heldFields, Fields(held));
                Assert.Equal(plain, type.GetProperty("Value").GetValue(held));
                Assert.False(Protector.RandomKeys);
            }
            finally
            {
                Protector.RandomKeys = true;
            }
        }

        [Fact]
        public void NoFieldHoldsThePlainValue()
        {
            // Runs under both key modes, because the held key is the case where every instance
            // shares the same fields.
            foreach (var randomKeys in new[] { true, false })
            {
                Protector.RandomKeys = randomKeys;
                try
                {
                    Assert.DoesNotContain(12345, Fields(new ProtectedInt(12345)));
                    Assert.DoesNotContain(-7L, Fields(new ProtectedLong(-7L)));
                    var bytes = new byte[] { 10, 20, 30, 40 };
                    // Each key byte is 1 to 255, so every byte of value XOR key differs from the
                    // value's byte.
                    Assert.All(Fields(new ProtectedByteArray(bytes)), key => Assert.NotEqual(bytes, (byte[])key));
                }
                finally
                {
                    Protector.RandomKeys = true;
                }
            }
        }
    }
}
