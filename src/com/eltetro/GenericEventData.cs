/*
 * A plain data holder with four public string fields and four public float fields, and no logic.
 */
namespace com.eltetro
{
	public class GenericEventData
	{

        public string text1;
        public string text2;
        public string text3;
        public string text4;

        public float number1;
        public float number2;
        public float number3;
        public float number4;


		public GenericEventData ()
		{

		}

	}
}
