/*
 * Holds the game's fixed content as parallel static arrays: ten stories and 34 library songs, each
 * with a name, a duration string and a quote line. For library songs, the quote is shown as the
 * singer line under the title. An index means the same entry in every array of its group, and the
 * other classes pass only that index around, so lengths and order must stay matched.
 */
using System;
using UnityEngine;

public class MyLIB
{

	/// <summary>
	/// Story order is unlock order: saved progress must reach an index before that story can be
	/// played.
	/// </summary>
	public static string[] _StoriesNames = { "Intro", "First drops of rain", "On rainy days", "If you…",
		"Goodbye, hello!", "Sing for you", "Because I'm stupid", "Your eyes, nose and lips", "Please don't",
		"Because I miss you!"};

	public static string[] _StoriesDura = { "0:35", "0:24", "1:29", "1:45", "1:25", "1:31", "1:36",
		"2:55", "2:28", "1:43"
	};

	public static string[] _StoriesQuote = { "Some people feel the rain. Others just get wet…", 
		"The rain begins with a single drop…",
		"The best thing one can do when it's raining is to let it rain.",
		"She is leaving, love is leaving",
		"Love has come, but you say you’re leaving",
		"I’ll sing for you, just listen and smile…",
		"Loving you is like having a beautiful wound",
		"With your pretty red lips, please hurry, kill me and go…",
		"Don’t know why, don’t know why",
		"Now it’s like I have this habit, keep calling out your name!"
	};



	/// <summary>
	/// A library index also names the download file lib&lt;index&gt;.mp3 and the saved star key, so
	/// reordering detaches songs from their files and scores.
	/// </summary>
	public static string[] _LIBNames = { "Yanghwa BRDG", "Pray", "Like A Man", "It's Strange, With You", "I Want To Fall In Love", "Hello", "Haru Haru",
		"Garosugil At Dawn", "Fate", "Even If I Die I Can't Let You Go", "Cry Cry", "Breathe",
		"Back In Time", "Baby Baby", "A Few Years Later", "Things That I Couldn't Say", "Someday", "Sleepless Night", "Severely", "Rain",
		"Palette", "Only Tears", "Officially Missing You", "Miracles In December", "Memory Of The Wind",
		"Fiction (Orchestra)", "Dream", "Evergreen", "Eyes, Nose, Lips", "Butterfly", "Beautiful", "Be A Man", "Baby, Don’t Cry", "An Ode To You"
	};

	public static string[] _LIBDura = { "1:27", "1:28", "1:32", "1:27", "2:23", "1:50", "2:01", "1:27", "1:57", "2:00", 
		"2:05", "1:55", "1:13", "1:11", "1:32", "1:31", "1:49", "1:43", "2:27", "1:18", 
		"1:15", "1:39", "1:48", "1:21", "2:23", "2:18", "1:28", "1:50", "2:37", "1:20",
		"1:34", "1:16", "1:11", "1:37"
	};


	public static string[] _LIBQuote = { "Zion.T", "Sunny Hill", "Fly To The Sky", "Acoustic Collabo", "Jung Seung Hwan", "Huh Gak", "BigBang",
		"Baek Ji Young ft. Song Yoo Bin", "Lee Sun Hee", "2AM", "T-Ara", "Lee Hi", "Lyn", "4Men",
		"Block B", "Noel", "Super Junior", "SHINee", "FT Island", "Taeyeon", "IU ft. G-Dragon", "Sung Kyu",
		"Akdong Musician", "EXO", "Naul", "BEAST", "Suzy ft. Baekhyun", "DBSK", "Akdong Musician",
		"BEAST", "Crush", "MBLAQ", "EXO", "SHINee"};

}
