namespace Drasaren.WelEvaluator
{
	/// <summary>
	/// A playing expression on one string of an event, with its evaluation result.
	/// </summary>
	public class Expression
	{
		public ExpressionType type;
		public bool evaluated;
		public float accuracy;

		public Expression(Expression copy)
		{
			type = copy.type;
			evaluated = copy.evaluated;
			accuracy = copy.accuracy;
		}

		public bool IsBend()
		{
			return type >= ExpressionType.bend && type <= ExpressionType.bendReleaseBendRelease;
		}
	}
}
