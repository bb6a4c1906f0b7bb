/// <summary>
/// The message numbers of the attendance popup's texts, read through LocalizationMgr.GetMessage.
/// They take a block of the message sheet that no other text uses.
/// </summary>
public static class PopupText_Ch
{
	public const int PopupText_Ch_AttendanceTitle = 13100;
	public const int PopupText_Ch_AttendanceDayCountText = 13101;
	public const int PopupText_Ch_AttendanceTouchInfo = 13102;
	public const int PopupText_Ch_AttendanceD25Info = 13103;
}
