// Stand-in for the HOTween plug-in: a tween sets each named property to its end value at once,
// with no frames in between.
using System.Collections.Generic;

namespace Holoville.HOTween {
	public enum EaseType {
		EaseInExpo
	}

	public class TweenParms {
		internal Dictionary<string, object> props = new Dictionary<string, object>();

		public TweenParms Prop(string propName, object endVal) {
			props[propName] = endVal;
			return this;
		}

		public TweenParms Ease(EaseType easeType) {
			return this;
		}
	}

	public static class HOTween {
		public static void To(object target, float duration, TweenParms parms) {
			foreach (KeyValuePair<string, object> p in parms.props) {
				target.GetType().GetField(p.Key).SetValue(target, p.Value);
			}
		}
	}
}
