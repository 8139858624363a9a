#!/usr/bin/env bash
# Lists the asset bundles that the code's literals (src/**/*.cs) and the table rows (data/tdb) name, and the ones
# that the code builds at run time from a table's names or its own (a prefix, a name, ".abd"), that the manifest
# (data/AssetBundle/Android.abd/AssetBundleManifest.txt) lacks: the game logs the user out on such a bundle.
# Exits 1 when one is missing. Run from the project's root.
set -euo pipefail
manifest=data/AssetBundle/Android.abd/AssetBundleManifest.txt

# col TABLE COLUMN...: the values of the columns of data/tdb/TABLE.txt (by their header), but 0 and empty ones
col() {
	local table=data/tdb/$1.txt; shift
	grep -v '^#' "$table" | awk -F'\t' -v want=" $* " '
		NR == 1 { for (i = 1; i <= NF; i++) if (index(want, " " $i " ")) c[i] = 1; next }
		{ for (i in c) { v = $i; sub(/\r$/, "", v); if (v != "" && v != "0") print v } }'
}
# lit REGEX: the code's text that REGEX matches (ending in a quoted name): the name
lit() { grep -rhoE "$1" src --include=*.cs | sed -E 's/.*"([^"]*)"$/\1/'; }
# built PREFIX: each name read from the input as PREFIX/NAME.abd
built() { sed "s|^|$1/|; s|\$|.abd|"; }

# Where a file builds "PREFIX/" + NAME.ToLower() + ".abd", the literals it sets NAME to (BattleUI's result popups, ...)
assigned() {
	grep -rnoE '"[a-z/]+/" *\+ *[A-Za-z_]+\.ToLower\(\) *\+ *"\.abd"' src --include=*.cs | while IFS=: read -r file _ build; do
		prefix=$(sed -E 's|^"([a-z/]+)/".*|\1|' <<<"$build")
		name=$(sed -E 's/.*\+ *([A-Za-z_]+)\.ToLower.*/\1/' <<<"$build")
		grep -oE "(^|[^.[:alnum:]_])$name[[:space:]]*=[[:space:]]*\"[A-Za-z0-9_]+\";" "$file" | sed -E 's/.*"([^"]*)";$/\1/' | built "$prefix"
	done
}
# The cinematic scenes (LoadingScreen.LoadCinematicScene) of the bard stages, the opened contents and the code
scenarios() {
	col Stage/BARDSCENARIO_INFO OPENNING_SCENARIO_ID FIRST_STAGE_ENDING_SCENARIO_ID SECOND_STAGE_OPENNING_SCENARIO_ID ENDING_SCENARIO_ID
	col Account/Contents_Open EVENT_SCENE
	lit 'CinematicName = "[A-Za-z0-9_]+"'
}
# A stage's spawn points (PVEBattleController.GetMapNav: its SCENE_ID's SPAWN_POINT; RAIDBattleController, a raid
# stage (StageType 4): its SCENE_BUNDLE's SPAWN_POINT_NAME), without their last four letters
spawnpoints() {
	awk -F'\t' '/^#/ { next } !((FILENAME, "UID") in h) { for (i = 1; i <= NF; i++) h[FILENAME, $i] = i; next }
		FILENAME ~ /Scene_info/ { point[$1] = $h[FILENAME, "SPAWN_POINT"]; raid[$1] = $h[FILENAME, "SPAWN_POINT_NAME"]; next }
		{ print $h[FILENAME, "StageType"] == 4 ? raid[$h[FILENAME, "SCENE_BUNDLE"]] : point[$h[FILENAME, "SCENE_ID"]] }' \
		data/tdb/Scene/Scene_info.txt data/tdb/Stage/Stage_Info.txt | sed 's/\r$//' | grep -v '^$' | sed 's/....$//'
}
# The names that the code builds at run time. Left out: the classes that no scene or prefab under data/scenes holds
# (ChapterMapPage, ChapterNode: their chapter pages and music).
runtime() {
	scenarios | built scene/scenario
	scenarios | built localization/scenario						# CinematicWithPlayMaker.LoadLocalText
	col Scene/Scene_info SCENE_NAME | built scene					# LoadingScreen.LoadBattleScene
	spawnpoints | built spawnpoint
	col Account/LOADINGSCREEN PATH | built ui/loadingscreen				# LoadingScreen's image
	lit 'PlayBGM(Queue)?\("[A-Za-z0-9_]+"' | built sound/bgm
	assigned
	col Chapter/Chapter UID | awk '{ printf "chapter_%02d_bg\n", $1 }' | built effect/ui		# ChapterPage.LoadBackgroundEffect
	col Stage/Stage_Info CHAPTER | sort -u | awk '{ printf "chaptermap_%03d\n", $1 }' | built ui/chaptermap	# ObtainPlaceListItem.LoadChapterMapTexture
	col Raid/Raid_Info UID | awk '{ printf "raid_monster_%03d\n", $1 }' | built ui/raid		# RaidPage.LoadMonsterTexture
	col Skill/Buff SKILL_BUFF_CONTINUEFX | built effect				# CrowdControlFXManager.LoadFx
	col Skill/Buff_Monster SKILL_BUFF_CONTINUEFX | built effect
	col Skill/CC SKILL_CC_CONTINUEFX | built effect
	col Skill/CC_Monster SKILL_CC_CONTINUEFX | built effect
}

named=$( (grep -rhoE '"[a-z0-9_/]+\.abd"' src --include=*.cs | tr -d '"'; grep -rhoE '[A-Za-z0-9_/]+\.abd' data/tdb; runtime) | tr 'A-Z' 'a-z' | sort -u)
missing=$(comm -23 <(echo "$named") <(grep -v '^#' "$manifest" | tr 'A-Z' 'a-z' | sed 's/[[:space:]]*$//' | sort -u))
[ -z "$missing" ] && { echo "every named bundle is in the manifest"; exit 0; }
echo "$missing"
exit 1
