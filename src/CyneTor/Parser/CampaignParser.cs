/*
 * Reads chapter entries from campaign JSON text into the caller's chapter list, then passes the
 * same text to MissionParser to fill the mission list.
 */
using System;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.Parser
{
	public class CampaignParser
	{
		public CampaignParser ()
		{
		}

		public static void Parse(string json, List<ChapterConfig> chapters, List<MissionConfig> missions)
		{
			JSON jSON = JSON.CreateFromText (json);
			List<JSON> chapterList = jSON.ToJSONList (CampaignHelper.CHAPTERS_ROOT);
		
			int count = chapterList.Count;
			for (int i = 0; i < count; i++) {
				// Chapters are appended without removing duplicates, and an entry that throws is
				// logged and skipped.
				try {
					ChapterConfig chapter = new ChapterConfig (
						chapterList [i].ToUInt (CampaignHelper.CHAPTER_ID),
						chapterList [i].ToString (CampaignHelper.CHAPTER_NAME),
						chapterList [i].ToString (CampaignHelper.CHAPTER_DIFFICULTY),
						chapterList [i].ToInt (CampaignHelper.LEVEL_NEEDED),
						chapterList [i].ToUInt (CampaignHelper.CHAPTER_REWARD),
						chapterList [i].ToInt (CampaignHelper.INDEX));
					chapters.Add (chapter);
				} catch (Exception exception) {
					Debug.LogException (exception);
				}
			}
			// Runs after the chapter loop no matter how many chapters failed.
			MissionParser.Parse (json, missions);
		}
	}
}
