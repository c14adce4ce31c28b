using UnityEngine;

namespace DorroNo
{
	public static class AnimatorEx
	{
		/// <summary>
		/// Checks only layer 0; looping states report false once normalizedTime passes 1.
		/// </summary>
		public static bool IsPlaying(this Animator self)
		{
			// normalizedTime은 애니메이션이 실행되고 있는 비율
			// 1이상은 루프가 돈다는 의미
			return self.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
		}

		public static bool IsPlaying(this Animator self, string stateName)
		{
			return IsPlaying(self) && self.GetCurrentAnimatorStateInfo(0).IsName(stateName);
		}
	}
}
