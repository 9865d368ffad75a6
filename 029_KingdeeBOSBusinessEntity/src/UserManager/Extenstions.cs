/*
 * Shuffles sequences and strings using random numbers seeded from the system cryptographic RNG.
 * Each range request seeds a new System.Random with four crypto bytes and takes one number from
 * it. Extensions shares one lazily created generator and runs a forward Fisher–Yates shuffle that
 * yields elements as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //随机数帮助
    internal class RandomSecureVersion
    {
        private readonly RNGCryptoServiceProvider _rngProvider = new RNGCryptoServiceProvider();

        public int Next()
        {
            byte[] randomInteger = new byte[4];
            _rngProvider.GetBytes(randomInteger);

            int nextInteger = BitConverter.ToInt32(randomInteger, 0);
            return nextInteger;
        }

        public int Next(int maximumValue)
        {
            return Next(0, maximumValue);
        }

        public int Next(int minimumValue, int maximumValue)
        {
            int nextInteger = Next();
            var myRandom = new Random(nextInteger);
            return myRandom.Next(minimumValue, maximumValue);
        }
    }
    internal static class Extensions
    {
        //添加随机码帮助方法
        private static readonly Lazy<RandomSecureVersion> RandomSecure = new Lazy<RandomSecureVersion>(() => new RandomSecureVersion());

        public static IEnumerable<T> ShuffleSecure<T>(this IEnumerable<T> source)
        {
            var pool = source.ToArray();
            for (int i = 0; i < pool.Length; i++)
            {
                var usingIndex = RandomSecure.Value.Next(i, pool.Length);
                var member = pool[usingIndex];
                yield return member;

                // Moving pool[i] into the used slot keeps every element not yet yielded in the
                // tail i..Length-1; e.g. [a,b,c] picking index 2 yields c and leaves [a,b,a], so a
                // and b remain.
                pool[usingIndex] = pool[i];
            }
        }

        public static string ShuffleTextSecure(this string source)
        {
            var charArray = source.ShuffleSecure().ToArray();
            return new string(charArray);
        }
    }
}
