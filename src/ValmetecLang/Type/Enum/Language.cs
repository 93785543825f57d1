/*
 * Wraps one LangParticles value and maps it to the suffix appended to translation file names.
 * LANGS and LANGS_STR are parallel lists, so index i of one is labelled by index i of the other
 * for display.
 */
using System.Collections.Generic;

namespace ValmetecLang.Type.Enum
{
	public class Language
	{
		public static readonly List<LangParticles> LANGS = new List<LangParticles>
		{
			LangParticles.FR,
			LangParticles.EN,
			LangParticles.FR_FR,
			LangParticles.EN_US,
			LangParticles.DE_DE,
			LangParticles.IT_IT,
			LangParticles.PT_BR,
			LangParticles.ES_ES,
			LangParticles.JA_JP,
			LangParticles.KO_KR,
			LangParticles.ZH_CN,
			LangParticles.RU_RU,
			LangParticles.FA_UX
		};

		/// <summary>
		/// Four entries fall back to the enum name, e.g. "JA_JP", instead of a native label.
		/// </summary>
		public static readonly List<string> LANGS_STR = new List<string>
		{
			"Français",
			"English",
			"Français",
			"English",
			"Deutsch",
			"Italiano",
			"Português",
			"Español",
			LangParticles.JA_JP.ToString(),
			LangParticles.KO_KR.ToString(),
			LangParticles.ZH_CN.ToString(),
			LangParticles.RU_RU.ToString(),
			"Rennefen"
		};

		public LangParticles particles
		{
			get { return _particles; }
		}

		private LangParticles _particles = LangParticles.FR;

		public Language(LangParticles particles)
		{
			_particles = particles;
		}

		public string GetFileSuffixe()
		{
			// Every enum member has an entry here; a value cast from an int outside 0 to 12 has
			// none and throws KeyNotFoundException.
			return _langParticlesToFileSuffixe[_particles];
		}

		private static Dictionary<LangParticles, string> _langParticlesToFileSuffixe = new Dictionary<LangParticles, string>
		{
			{ LangParticles.FR, "_fr" },
			{ LangParticles.EN, "_en" },
			{ LangParticles.FR_FR, "_fr_FR" },
			{ LangParticles.EN_US, "_en_US" },
			{ LangParticles.DE_DE, "_de_DE" },
			{ LangParticles.IT_IT, "_it_IT" },
			{ LangParticles.PT_BR, "_pt_BR" },
			{ LangParticles.ES_ES, "_es_ES" },
			{ LangParticles.JA_JP, "_ja_JP" },
			{ LangParticles.KO_KR, "_ko_KR" },
			{ LangParticles.ZH_CN, "_zh_CN" },
			{ LangParticles.RU_RU, "_ru_RU" },
			{ LangParticles.FA_UX, "_fa_UX" }
		};

		public enum LangParticles
		{
			FR,
			EN,
			FR_FR,
			EN_US,
			DE_DE,
			IT_IT,
			PT_BR,
			ES_ES,
			JA_JP,
			KO_KR,
			ZH_CN,
			RU_RU,
			FA_UX,
			/// <summary>
			/// OT is an alias with FA_UX's value 12, so it shares that suffix and list position.
			/// </summary>
			OT = FA_UX
		}
	}
}
