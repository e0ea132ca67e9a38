/*
 * Integer constants used with the AdMob plugin: gender codes and screen positions for ads.
 */
namespace admob
{
	public class AdmobGender {

		public static readonly int MALE = 1;
		public static readonly int FEMAIL = 2;

	}

	public class AdPosition {

		/// <summary>
		/// ABSOLUTE is 0; values 1 to 9 run row by row from top to bottom, left to right.
		/// </summary>
		public static readonly int ABSOLUTE = 0;

		public static readonly int TOP_LEFT = 1;
		public static readonly int TOP_CENTER = 2;
		public static readonly int TOP_RIGHT = 3;

		public static readonly int MIDDLE_LEFT = 4;
		public static readonly int MIDDLE_CENTER = 5;
		public static readonly int MIDDLE_RIGHT = 6;

		public static readonly int BOTTOM_LEFT = 7;
		public static readonly int BOTTOM_CENTER = 8;
		public static readonly int BOTTOM_RIGHT = 9;

	}


}
