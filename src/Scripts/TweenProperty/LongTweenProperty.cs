/*
 * GoKit tween property that animates a long-valued member named by propertyName. validateTarget
 * resolves a setter, and prepareForUse reads the current value through a getter to set the start
 * and difference. tick then eases between them with a quadratic ease-out and writes the rounded
 * result.
 */
using System;
using UnityEngine;


/// <summary>
/// custom tween property used to tween anything that returns a long
/// </summary>
public class LongTweenProperty : AbstractTweenProperty, IGenericProperty
{
	public string propertyName
	{ 
		get; 
		private set; 
	}
	
	
	private Action<long> _setter;
	
	
	protected long _originalEndValue;
	protected long _startValue;
	protected long _endValue;
	protected long _diffValue;
	
	
	public LongTweenProperty( string propertyName, long endValue, bool isRelative = false) : base( isRelative )
	{
		this.propertyName = propertyName;
		_originalEndValue = endValue;
	}
	
	
	#region AbstractTweenProperty
	
	public override bool validateTarget( object target )
	{
		_setter = GoTweenUtils.setterForProperty<Action<long>>( target, propertyName );
		
		return _setter != null;
	}
	
	
	public override void prepareForUse()
	{
		var getter = GoTweenUtils.getterForProperty<Func<long>>( _ownerTween.target, propertyName );
		
		_endValue = _originalEndValue;
		
		if( _ownerTween.isFrom )
		{
			// For a from-tween, the given value becomes the start and the target's current value
			// becomes the end.
			_startValue = _endValue;
			_endValue = getter();
		}
		else
		{
			_startValue = getter();
		}
		
		if( _isRelative && !_ownerTween.isFrom )
			_diffValue = _endValue;
		else
			_diffValue = _endValue - _startValue;
	}
	
	
	/// <summary>
	/// updates the target
	/// </summary>
	/// <param name="totalElapsedTime">Total elapsed time.</param>
	public override void tick( float totalElapsedTime )
	{
		double easedValue = GoEaseQuadraticDouble.EaseOut( totalElapsedTime, _startValue, _diffValue, _ownerTween.duration );
		
		// Math.Round on a double rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes 4.
		_setter( (long) System.Math.Round(easedValue));
	}
	
	#endregion
}
