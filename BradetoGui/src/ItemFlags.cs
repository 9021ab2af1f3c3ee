/*
 * Menu flag values; mfUnchecked, mfString and mfByCommand are all zero, so adding them to a
 * combination changes nothing.
 */
namespace Bradeto.Gui
{
	public enum ItemFlags
	{
		mfUnchecked = 0x0000,
		mfString = 0x0000,
		mfDisabled = 0x0002,
		mfGrayed = 0x0001,
		mfChecked = 0x0008,
		mfPopup = 0x0010,
		mfBarBreak = 0x0020,
		mfBreak = 0x0040,
		mfByPosition = 0x0400,
		mfByCommand = 0x0000,
		mfSeparator = 0x800,
	}
}
