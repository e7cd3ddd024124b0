/*
 * Computes Pass once, in the static constructor, the first time PassGen is touched; SbiAccessUtil
 * passes it to CipherUtility.DecryptString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShortPositionRestorationChecker
{
	public class PassGen
	{ 
		public static string Pass { get; private set; }

		static PassGen()
		{
			var r = new Random();
			int maxValue = 9999;
			string format = "D4";
			string test = "";

			while(true)
			{
				bool bFlag = false;
				// Next(9999) yields 0 to 9998, padded to four digits. A start whose digits are all
				// equal, such as "3333", is drawn again.
				test = r.Next(maxValue).ToString(format);

				for (int i = 1; i < test.Length; i++)
				{
					if (test[0] != test[i])
					{
						bFlag = true;
						break;
					}
				}

				if(bFlag == true)
					break;
			}

			while (true)
			{
				var topList = new List<int>();
				var secList = new List<int>();
				for (int i = 0; i < test.Length; i++)
				{
					topList.Add(int.Parse(test.Substring(i, 1)));
					secList.Add(int.Parse(test.Substring(i, 1)));
				}

				topList.Sort();
				secList.Sort((a, b) => b - a);

				var topSum = int.Parse(string.Join("", topList.Select(b => b.ToString())));
				var secSum = int.Parse(string.Join("", secList.Select(a => a.ToString())));

				// Each step subtracts the digits sorted ascending from the same digits sorted
				// descending; for example, "0012" gives 2100 - 12 = 2088. The loop ends when a
				// step returns the same four-digit text it started from.
				var nextVal = secSum - topSum;
				if (nextVal.ToString(format) == test)
					break;

				test = nextVal.ToString(format);
			}

			Pass = test;
		}
	}
}
