/*
 * Builds a fixed achievement table and answers lookups by achievement ID. The Achieve constructor
 * fills an array indexed by the category constants, with one AchieveItem per slot holding a reward
 * kind, a target number and description text split on '|' into display lines. Each accessor takes
 * an ID and reads that slot. IsExist is the only accessor that checks for an empty slot, so
 * callers should test it before using the others. MstItems is a separate ScriptableObject that
 * holds a list of MstItemEntity rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExcelAsset]
public class MstItems : ScriptableObject {
	public List<MstItemEntity> Entities;
}

//	達成条件テーブル
public class AchieveItem
{
	/// <summary>
	/// Splitting on '|' gives one element when the string has no '|' and two elements for a string
	/// like "A|B"; a null s throws here.
	/// </summary>
	public AchieveItem( int r, int n, string s )
	{
		reward = r;
		num = n;
		text = s.Split('|');
	}

	/// <summary>
	/// Holds one of the reward constants from 0 to 6, which RewardText uses directly as an index.
	/// </summary>
	public int		reward;	// 報酬
	/// <summary>
	/// Target count for the condition, such as 100 for CAT_CLEAR2 or 10000 for CAT_TOUCH3.
	/// </summary>
	public int		num;	// 条件数値
	public string[] text;	// 解説
};

//	達成項目
public class Achieve
{
	/// <summary>
	/// Sizes m_Achieve, so every ID must be below 40; the category constants run from 1 to 38,
	/// which leaves slots 0 and 39 empty.
	/// </summary>
	public const int MAX_ACHIEVE  = 40;
	public const int MAX_REWARD   =	10;

	/// <summary>
	/// Each category constant is also the index of its entry in m_Achieve.
	/// </summary>
	public const int CAT_CLEAR		= 1;	// (写真)クリア
	public const int CAT_CLEAR2		= 2;	// (写真)クリア
	public const int CAT_FULL_CLEAR = 3;	// (写真)完全クリア
	public const int CAT_FULL_CLEAR2 = 4;	// (写真)完全クリア
	public const int CAT_TOUCH		= 5;	// 猫をタッチ回数
	public const int CAT_TOUCH2		= 6;	// 猫をタッチ回数
	public const int CAT_TOUCH3		= 7;	// 猫をタッチ回数

	public const int TUTO_CLEAR		= 8;	// チュートリアル
	public const int LOW_CLEAR		= 9;	// 初級コース 基本練習
	public const int LOW2_CLEAR		= 10;	// 初級コース 英単語練習
	public const int LOW3_CLEAR		= 11;	// 初級コース 日本語練習
	public const int LOW_CLEAR_NUM	= 12;	// 初級コースのレッスンをレッスンをクリア数
	public const int MIDDLE_CLEAR	= 13;	// 中級コース 英単語練習
	public const int MIDDLE_CLEAR2	= 14;	// 中級コース 英単語練習
	public const int MIDDLE_CLEAR_NUM = 15; // 中級コース 英単語練習のレッスンをレッスンをクリア数
	public const int MIDDLE_CLEAR_NUM2 = 16;// 中級コース 英単語練習のレッスンをレッスンをクリア数
	public const int MIDDLE2_CLEAR	= 17;	// 中級コース 日本語練習
	public const int MIDDLE2_CLEAR2	= 18;	// 中級コース 日本語練習
	public const int MIDDLE2_CLEAR_NUM = 19;// 中級コース 日本語練習のレッスンをレッスンをクリア数
	public const int MIDDLE2_CLEAR_NUM2 = 20;// 中級コース 日本語練習のレッスンをレッスンをクリア数
	public const int HIGH_CLEAR		= 21;	// 上級コース 英文練習
	public const int HIGH_SPEED		= 22;	// 上級コース 英文練習スピード
	public const int HIGH_SPEED2	= 23;	// 上級コース 英文練習スピード
	public const int HIGH2_CLEAR	= 24;	// 上級コース 日本文練習
	public const int HIGH2_SPEED	= 25;	// 上級コース 日本文練習スピード
	public const int HIGH2_SPEED2	= 26;	// 上級コース 日本文練習スピード
	public const int ALL_CLEAR		= 27;	// 全せセクションをクリア
	public const int ALL_CLEAR_NUM	= 28;	// 全セクションクリア数
	public const int ALL_CLEAR_NUM2	= 29;	// 全セクションクリア数
	public const int SPEED_UPDATE	= 30;	// スピードテストで記録更新
	public const int SPEED_RANKIN	= 31;	// スピードテストでランクイン
	public const int ACHIEVE_NUM	= 32;	// アチーブメントクリア数
	public const int ACHIEVE_NUM2	= 33;	// アチーブメントクリア数
	public const int ACHIEVE_NUM3	= 34;	// アチーブメントクリア数
	public const int ILLUST_CLEAR	= 35;	// (イラスト)クリア
	public const int ILLUST_CLEAR2	= 36;	// (イラスト)クリア
	public const int ILLUST_FULL_CLEAR = 37;	// (イラスト)完全クリア
	public const int ILLUST_FULL_CLEAR2 = 38;	// (イラスト)完全クリア

	//	報酬
	public const int NON		= 0;	// 報酬なし
	/// <summary>
	/// The reward kinds from NON through TEACH are positions in RewardText's string array, so a new
	/// kind needs a matching string there.
	/// </summary>
	public const int PHOTO		= 1;	// 猫の写真が増える
	public const int ILLUST		= 2;	// 猫のイラストが増える
	public const int BKGND		= 3;	// 背景画像が増える
	public const int BGM		= 4;	// 選べる音楽が増える
	public const int SPEED		= 5;	// スピードテスト、ねこタッチが開放される
	public const int TEACH		= 6;	// 選べる猫のキャラクターが増える

	/// <summary>
	/// Slots with no entry stay null, and only IsExist guards against that.
	/// </summary>
	public AchieveItem[]	m_Achieve = new AchieveItem[MAX_ACHIEVE];

	public Achieve()
	{
		// Starts every slot at null, so any ID not assigned below reads as absent in IsExist.
		for( int i = 0; i < MAX_ACHIEVE; ++i )
			m_Achieve[i] = null;

		//			報酬種類, 数	条件				// アチーブメント名
		m_Achieve[Achieve.CAT_CLEAR]		= new AchieveItem( NON,		30,  "ねこタッチ（写真）を30回クリアする" );
		m_Achieve[Achieve.CAT_CLEAR2]		= new AchieveItem( PHOTO,   100,  "ねこタッチ（写真）を100回クリアする" );
		m_Achieve[Achieve.CAT_FULL_CLEAR]	= new AchieveItem( NON,     10,  "ねこタッチ（写真）の完全クリア|10枚を達成する" );
		m_Achieve[Achieve.CAT_FULL_CLEAR2]	= new AchieveItem( PHOTO,   30,  "ねこタッチ（写真）の完全クリア|30枚を達成する" );

		m_Achieve[Achieve.ILLUST_CLEAR]		= new AchieveItem( NON,		30,  "ねこタッチ（イラスト）を30回クリアする" );
		m_Achieve[Achieve.ILLUST_CLEAR2]	= new AchieveItem( ILLUST,  100,  "ねこタッチ（イラスト）を100回クリアする" );
		m_Achieve[Achieve.ILLUST_FULL_CLEAR]	= new AchieveItem( NON,     10,  "ねこタッチ（イラスト）の完全クリア|10枚を達成する" );
		m_Achieve[Achieve.ILLUST_FULL_CLEAR2]	= new AchieveItem( ILLUST,  30,  "ねこタッチ（イラスト）の完全クリア|30枚を達成する" );

		m_Achieve[Achieve.CAT_TOUCH]		= new AchieveItem( NON,		500,  "猫のタッチ回数が500回に達する" );
		m_Achieve[Achieve.CAT_TOUCH2]		= new AchieveItem( NON,    3000,  "猫のタッチ回数が3000回に達する" );
		m_Achieve[Achieve.CAT_TOUCH3]		= new AchieveItem( NON,   10000,  "猫のタッチ回数が10000回に達する" );

		m_Achieve[Achieve.TUTO_CLEAR]	= new AchieveItem( NON,  	3,  "チュートリアルを最後まで進める" );
		// The '|' marks a display line break, so this entry's text becomes two elements that
		// TextArray returns separately.
		m_Achieve[Achieve.LOW_CLEAR]	= new AchieveItem( NON,  	14,  "初級コース 基本練習を全て|クリアする" );
		m_Achieve[Achieve.LOW2_CLEAR]	= new AchieveItem( NON,  	7,  "初級コース 英単語練習を全て|クリアする" );
		m_Achieve[Achieve.LOW3_CLEAR]	= new AchieveItem( BGM,		7,  "初級コース 日本語練習を全て|クリアする" );
		m_Achieve[Achieve.LOW_CLEAR_NUM]	= new AchieveItem( NON, 	60,  "初級コースのレッスンを合計60回|クリアする" );
		m_Achieve[Achieve.MIDDLE_CLEAR]		= new AchieveItem( BKGND,  	10,  "中級コース 英単語練習でレッスン|10までクリアする" );
		m_Achieve[Achieve.MIDDLE_CLEAR2]	= new AchieveItem( NON,  	14,  "中級コース 英単語練習を全て|クリアする" );
		m_Achieve[Achieve.MIDDLE_CLEAR_NUM] = new AchieveItem( NON,  	30,  "中級コース 英単語練習のレッスンを|合計30回クリアする" );
		m_Achieve[Achieve.MIDDLE_CLEAR_NUM2] = new AchieveItem( NON,  	100,  "中級コース 英単語練習のレッスンを|合計100回クリアする" );
		m_Achieve[Achieve.MIDDLE2_CLEAR]	= new AchieveItem( PHOTO,  	10,  "中級コース 日本語練習でレッスン|10までクリアする" );
		m_Achieve[Achieve.MIDDLE2_CLEAR2]	= new AchieveItem( NON, 	14,  "中級コース 日本語練習を全て|クリアする" );
		m_Achieve[Achieve.MIDDLE2_CLEAR_NUM] = new AchieveItem( NON, 	30,  "中級コース 日本語練習のレッスンを|合計30回クリアする" );
		m_Achieve[Achieve.MIDDLE2_CLEAR_NUM2] = new AchieveItem( NON, 	100,  "中級コース 日本語練習のレッスンを|合計100回クリアする" );
		m_Achieve[Achieve.HIGH_CLEAR]		= new AchieveItem( NON,  	33,  "上級コース 英文練習を全て|クリアする" );
		m_Achieve[Achieve.HIGH_SPEED]		= new AchieveItem( ILLUST,	33,  "上級コース 英文練習の全てで|240文字／分を達成する" );
		m_Achieve[Achieve.HIGH_SPEED2]		= new AchieveItem( NON, 	33,  "上級コース 英文練習の全てで|300文字／分を達成する" );
		m_Achieve[Achieve.HIGH2_CLEAR]		= new AchieveItem( NON, 	35,  "上級コース 日本文練習を全て|クリアする" );
		m_Achieve[Achieve.HIGH2_SPEED]		= new AchieveItem( BGM,		35,  "上級コース 日本文練習の全てで|250打鍵数／分を達成する" );
		m_Achieve[Achieve.HIGH2_SPEED2]		= new AchieveItem( NON, 	35,  "上級コース 日本文練習の全てで|320打鍵数／分を達成する" );
		m_Achieve[Achieve.ALL_CLEAR]	= new AchieveItem( ILLUST, 	124,  "全レッスンをクリアする" );
		m_Achieve[Achieve.ALL_CLEAR_NUM]	= new AchieveItem( SPEED, 	5,  "レッスンクリアの合計回数が|5回に達する" );
		m_Achieve[Achieve.ALL_CLEAR_NUM2]	= new AchieveItem( NON, 	300,  "レッスンクリアの合計回数が|300回に達する" );
		m_Achieve[Achieve.SPEED_UPDATE]	= new AchieveItem( NON, 	10,  "スピードテストで10回記録を|更新する" );
		m_Achieve[Achieve.SPEED_RANKIN]	= new AchieveItem( NON, 	1,  "スピードテストで1000位以内に|ランクインする" );
		m_Achieve[Achieve.ACHIEVE_NUM]	= new AchieveItem( BGM,		5,  "アチーブメントを5個クリアする" );
		m_Achieve[Achieve.ACHIEVE_NUM2]	= new AchieveItem( PHOTO,	12,  "アチーブメントを12個クリアする" );
		m_Achieve[Achieve.ACHIEVE_NUM3]	= new AchieveItem( BKGND, 	20,  "アチーブメントを20個クリアする" );
	}

	/// <summary>
	/// Returns true only for a filled slot; an ID outside 0 to 39 throws IndexOutOfRangeException
	/// instead of returning false.
	/// </summary>
	public bool IsExist( int nID )
	{
		if( m_Achieve[nID] != null )
			return true;
		return false;
	}

	/// <summary>
	/// Joins the first two parts with no separator for single-line display, so "A|B" becomes "AB";
	/// an empty slot throws NullReferenceException.
	/// </summary>
	public string Text( int nID )
	{
		if( m_Achieve[nID].text.Length > 1 )
			return m_Achieve[nID].text[0] + m_Achieve[nID].text[1];
		else
			return m_Achieve[nID].text[0];
	}

	/// <summary>
	/// Returns the array stored in the item rather than a copy, so changes made by the caller alter
	/// the stored text.
	/// </summary>
	public string[] TextArray( int nID )
	{
		return m_Achieve[nID].text;
	}

	public int Reward( int nID )
	{
		return m_Achieve[nID].reward;
	}

	/// <summary>
	/// Indexes rw by the stored reward: PHOTO (1) gives the second string, and NON (0) gives an
	/// empty string.
	/// </summary>
	public string RewardText( int nID )
	{
		string[]	rw = { "", "猫の写真が増える", "猫のイラストが増える", "背景画像が増える", "選択できる音楽が増える", "スピードテスト、ねこタッチが開放される", "選択できる猫のキャラクターが増える" };

		return rw[m_Achieve[nID].reward];
	}

	/// <summary>
	/// Like the other accessors, this assumes the slot is filled and throws on an empty one.
	/// </summary>
	public int Num( int nID )
	{
		return m_Achieve[nID].num;
	}
}
