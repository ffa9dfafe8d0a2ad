using System.Windows.Forms;

namespace ID3TagEditLite
{
	// ピクチャータイプ
	public enum TTagPictureType
	{
		OTHER = 0,
		ICON_32 = 1,
		ICON = 2,
		COVER_FRONT = 3
	};

	// Ｖ１とＶ２の互換バージョン番号
	public enum TTagVersion
	{
		V_1_0 = 0, // ID3v1.0
		V_1_1 = 1, // ID3v1.1
		V_2_2 = 2, // ID3v2
		V_2_3 = 3, // ID3v2
		V_2_4 = 4  // ID3v2
	};

	// タグの文字コード
	public enum TTagEncoding
	{
		ANSI = 0,
		UTF16 = 1
	};

	// UNDO,REDOモード
	public enum UndoMode
	{
		NON = 0,
		UNDO = 1,
		REDO = 2
	};

}
