/// <summary>
/// Quadratic easing in double precision, mapping time t of duration d to start b plus change c; for
/// example, EaseIn(1,0,10,2) gives 2.5.
/// </summary>
public static class GoEaseQuadraticDouble
{
	public static double EaseIn( double t, double b, double c, double d ){ return c*(t/=d)*t + b; }
	public static double EaseOut( double t, double b, double c, double d ){ return -c *(t/=d)*(t-2) + b; }
	public static double EaseInOut( double t, double b, double c, double d ){ if( (t/=d*0.5f) < 1 ) return c*0.5f*t*t + b; return -c * 0.5f * ( ( --t ) * ( t - 2 ) - 1 ) + b; }
}
