using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
	/// <summary>
	/// Helper class for System.Collections.BitArray.
	/// </summary>
	public class BitArrayHelper
	{
		/// <summary>
		/// 得到相应下标的bitArray的值，如果是true则返回下标，如果
		///	是false则返回-1
		/// </summary>
		/// <param name="ba">BitArray</param>
		/// <param name="fromIndex">开始的下标</param>
		/// <returns>如果是true则返回下标，
		///			 如果是false则返回-1</returns>
		public static int NextSetBit ( System.Collections.BitArray ba, int fromIndex)
		{
			int ind = -1;
			if ( ba == null || ba.Length == 0 )
			{  // 返回-1
				return ind;
			}
			// A start past the end, and a null or empty array, both give -1 just like finding no
			// set bit.
			if ( fromIndex > ba.Length - 1 )
			{ // 返回-1
				return ind;
			}
			for ( int i = fromIndex; i < ba.Length; i++ )
			{
				if ( ba[i] )
				{
					ind = i;
					break;
				}
			}
			return ind;
		}
	
		/// <summary>
		/// Sets the true values in the <see cref="System.Collections.BitArray"/>
		/// from the specified index (inclusive) to the specified index (exclusive).
		/// </summary>
		/// <param name="ba"><see cref="System.Collections.BitArray"/> object</param>
		/// <param name="fromIndex">Index at which to start setting true values (inclusive).</param>
		/// <param name="toIndex">Index at which to stop setting true values (exclusive).</param>
		/// <returns>The <see cref="System.Collections.BitArray"/> that got picked.</returns>
		public static System.Collections.BitArray Set( System.Collections.BitArray ba, int fromIndex, int toIndex)
		{
			return Set( ba, fromIndex, toIndex, true);
		}
		/// <summary>
		/// Sets all the values in the <see cref="System.Collections.BitArray"/>
		/// from the specified index (inclusive) to the specified index (exclusive) with 
		/// the given Value.
		/// </summary>
		/// <param name="ba"><see cref="System.Collections.BitArray"/> object</param>
		/// <param name="fromIndex">Index at which to start setting true values (inclusive).</param>
		/// <param name="toIndex">Index at which to stop setting true values (exclusive).</param>
		/// <param name="value">Value to set.</param>
		/// <returns>
		/// The <see cref="System.Collections.BitArray"/> that got picked.
		/// </returns>
		public static System.Collections.BitArray Set( System.Collections.BitArray ba, int fromIndex, int toIndex, Boolean value)
		{
			if ( ba == null ) {
				return ba;
			}
			if ( fromIndex < 0 || toIndex < 0 ) {
				return ba;
			}
			if ( fromIndex > toIndex ) {
				return ba;
			}
			// The array is only grown when the range reaches its last bit; a range of 0..3 on a
			// ten-bit array changes it in place.
			if ( fromIndex < ba.Length - 1 && toIndex < ba.Length - 1 )
			{
				for( int i = fromIndex ; i < toIndex ; i++ )
				{
					ba.Set( i , value);
				}
			}
			else
			{
				// BitArray cannot be grown in place here, so a new array of toIndex + 1 bits is
				// made and the old bits copied in; callers must use the returned array.
				System.Collections.BitArray ba_new =  ba.Clone() as System.Collections.BitArray;
				ba = new System.Collections.BitArray( toIndex +1 );
				for( int i = 0 ; i < ba_new.Length ; i++ )
				{
					ba.Set( i , ba_new.Get( i ) );
				}
				for( int i = fromIndex ; i < toIndex ; i++ )
				{
					ba.Set( i , value);
				}
			}
			return ba;
		}
	
		/// <summary>
		/// For compatibility with the Java version.
		/// </summary>
		/// <param name="ba"></param>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param>
		/// <returns>
		/// The <see cref="System.Collections.BitArray"/> that got cleared.
		/// </returns>
		public static System.Collections.BitArray Clear( System.Collections.BitArray ba, int fromIndex, int toIndex)
		{
			return Set( ba, fromIndex, toIndex, false);
		}
	}
}
