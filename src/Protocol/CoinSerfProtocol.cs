using System;
using UnityEngine;
using DorroNo;
using DorroNo.External;

namespace Protocol
{
	/// <summary>
	/// CoinSerf 기본 응답 패킷
	/// </summary>
	public abstract class BaseCoinSerfResponse : HttpResponse
	{
		/// <summary>
		/// This is the partner's own code, separate from the inherited ResultCode. GetErrorMessage
		/// reads only this one.
		/// </summary>
		public int Code
		{
			get;
			set;
		}

		public string GetErrorMessage()
		{
			return CoinSerfErrorCode.ToString(Code);
		}
	}

	/// <summary>
	/// CoinSerf 링크 체크 요청 패킷
	/// </summary>
	public class CoinSerfMemberCheckRequest : HttpPostRequest
	{
		public string AppId
		{
			get;
			set;
		}

		/// <summary>
		/// Each request type has a fixed endpoint, and all partner endpoints share one host.
		/// </summary>
		public override string GetUrl()
		{
			return "https://member.reward-partner.example/api/BC_DL_MemberLinkCheck.asp";
		}
	}

	/// <summary>
	/// CoinSerf 링크 체크 응답 패킷
	/// </summary>
	public class CoinSerfMemberCheckResponse : BaseCoinSerfResponse
	{
		public string AccessToken
		{
			get;
			set;
		}

		public string Mid
		{
			get;
			set;
		}

		public int Piece
		{
			get;
			set;
		}

		/// <summary>
		/// Only the check response carries Email; the link response returns token, Mid and Piece
		/// without it.
		/// </summary>
		public string Email
		{
			get;
			set;
		}
	}

	/// <summary>
	/// CoinSerf 계정연동 
	/// </summary>
	public class CoinSerfMemberLinkRequest : HttpPostRequest
	{
		/// <summary>
		/// 이메일
		/// 필수
		/// </summary>
		public string Email
		{
			get;
			set;
		}

		public string AppId
		{
			get;
			set;
		}

		public override string GetUrl()
		{
			return "https://member.reward-partner.example/api/BC_DL_MemberLinkInsert.asp";
		}
	}

	/// <summary>
	/// CoinSerf 계정연동 
	/// </summary>
	public class CoinSerfMemberLinkResponse : BaseCoinSerfResponse
	{
		public string AccessToken
		{
			get;
			set;
		}

		public string Mid
		{
			get;
			set;
		}

		public int Piece
		{
			get;
			set;
		}
	}

	/// <summary>
	/// CoinSerf 이더리움 조회 요청
	/// </summary>
	public class CoinSerfEthPieceRequest : HttpPostRequest
	{
		/// <summary>
		/// AccessToken and Mid come from the check or link response and identify the member for
		/// this query.
		/// </summary>
		public string AccessToken
		{
			get;
			set;
		}

		public string Mid
		{
			get;
			set;
		}

		public override string GetUrl()
		{
			return "https://member.reward-partner.example/api/BC_DL_MemberLinkPieceView.asp";
		}
	}

	/// <summary>
	/// CoinSerf 이더리움 조회 응답
	/// </summary>
	public class CoinSerfEthPieceResponse : BaseCoinSerfResponse
	{
		public int Piece
		{
			get;
			set;
		}
	}

	/// <summary>
	/// CoinSerf 계정 연동 해제
	/// </summary>
	public class CoinSerfUnlinkRequest : HttpPostRequest
	{
		/// <summary>
		/// 어플 ID (Email)
		/// 필수
		/// </summary>
		public string Mid
		{
			get;
			set;
		}

		/// <summary>
		/// 이더리움 계정 Token
		/// </summary>
		public string AccessToken
		{
			get;
			set;
		}

		public string AppId
		{
			get;
			set;
		}

		/// <summary>
		/// Unlinking needs the same Mid and AccessToken plus the AppId.
		/// </summary>
		public override string GetUrl()
		{
			return "https://member.reward-partner.example/api/BC_DL_MemberLinkDelete.asp";
		}
	}

	/// <summary>
	/// CoinSerf 계정 연동 해제 응답 패킷
	/// </summary>
	public class CoinSerfUnlinkResponse : BaseCoinSerfResponse
	{
	}

	/// <summary>
	/// 로그인 요청
	/// </summary>
	public class LoginRequest : HttpPostRequest
	{
		public LoginPlatform Platform;
		public string PlatformId;
		public string DeviceId;
		public string Email;
		public string Name;
		public string NickName;
		
		public override string GetUrl()
		{
			return "http://game-api.example/api/auth/login";
		}
		
	}

	/// <summary>
	/// 로그인 응답
	/// </summary>
	public class LoginResponse : HttpResponse
	{
		/// <summary>
		/// The enum value is stored as ResultCode: Success 0, AlreadyExist 1, NeedAccessToken 2,
		/// NeedEmail 3, Failed 4. Reordering the members changes the codes.
		/// </summary>
		public LoginResponse(Result result)
		{
			ResultCode = (int)result;
		}

		public enum Result
		{
			Success,
			AlreadyExist,
			NeedAccessToken,
			NeedEmail,
			Failed,
		}
	}

	/// <summary>
	/// 언어별 텍스트
	/// </summary>
	public class LocalizeTextData
	{
		public string Kr
		{
			get;
			set;
		}

		public string Jp
		{
			get;
			set;
		}

		public string Us
		{
			get;
			set;
		}

		/// <summary>
		/// Matches "Kr" and "Jp" exactly and case-sensitively. Any other value, null included,
		/// returns Us.
		/// </summary>
		public string GetText(string language)
		{
			if (language == "Kr")
			{
				return Kr;
			}

			if (language == "Jp")
			{
				return Jp;
			}

			return Us;
		}
	}

	/// <summary>
	/// 유저 메일
	/// </summary>
	public class PlayerMail
    {
		public string Id
		{
			get;
			set;
		}

		public DateTime Expired
		{
			get;
			set;
		}

		public int ItemCount
		{
			get;
			set;
		}

		public int ItemId
		{
			get;
			set;
		}

		public LocalizeTextData Message
		{
			get;
			set;
		}

		public LocalizeTextData Title
		{
			get;
			set;
		}

		public string OpenAction
		{
			get;
			set;
		}

		public bool IsExpired()
		{
			// Expired is compared with UtcNow, so it must hold a UTC time. An expiry equal to now
			// does not count as expired yet.
			return Expired < DateTime.UtcNow;
		}

		/// <summary>
		/// 현재 게임 실행중인 언어에 맞는 Message를 반환하는 함수
		/// </summary>
		/// <returns>메일바디</returns>
		public string GetLocalizedMessage()
		{
			// A null Message gives an empty string instead of an exception.
			if (Message != null)
			{
				return Message.GetText(Localization.language);
			}

			return string.Empty;
		}

		public string GetLocalizedTitle()
		{
			if(Title != null)
			{
				return Title.GetText(Localization.language);
			}

			return string.Empty;
		}

		/// <summary>
		/// Example: 3725 s left uses FORMAT_HOUR_MIN with 1 and 2; 90000 s left uses
		/// FORMAT_DAY_HOUR with 1 and 1.
		/// </summary>
		public string GetRemainTimeString()
		{
			TimeSpan span = Expired - DateTime.UtcNow;
			double totalSeconds = span.TotalSeconds;
			double totalMinutes = span.TotalMinutes;
			double totalHours = span.TotalHours;
			// Only a negative span shows the time-over text; exactly zero falls into the seconds
			// branch.
			if (totalSeconds < 0.0)
			{
				return Localization.Get("TEXT_TIME_OVER");
			}

			// 1분 미만
			if (totalSeconds < 60)
			{
				// Seconds are passed as a double, so the format string decides whether a fraction
				// is shown.
				return string.Format(Localization.Get("FORMAT_SEC"), totalSeconds);
			}
			// 1시간 미만
			else if (span.TotalMinutes < 60)
			{
				return string.Format(Localization.Get("FORMAT_MIN_SEC"), (int)(totalSeconds / 60), (int)(totalSeconds % 60));
			}
			// 1일 미만
			else if(span.TotalDays < 1)
			{
				return string.Format(Localization.Get("FORMAT_HOUR_MIN"), (int)(totalMinutes / 60), (int)(totalMinutes % 60));
			}
			else
			{
				return string.Format(Localization.Get("FORMAT_DAY_HOUR"), (int)(totalHours / 24), (int)(totalHours % 24));
			}
		}
	}
}
