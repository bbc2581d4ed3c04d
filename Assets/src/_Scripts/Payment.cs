/*
 * Declares the supported locale codes, which are compared with Translations.CurrentLanguage when
 * laying out text.
 */
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

public enum Languages
{
	en_US,
	zh_CN,
	es_ES,
	ru_RU,
	da_DK,
	fi_FI,
	de_DE,
	fr_FR,
	sv_SE,
	it_IT,
	ko_KR
}
