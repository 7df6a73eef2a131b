/*
 * Reads a text asset of comma-separated lines and groups aircraft names under their family names.
 * It then stores each family's aircraft count in PlayerPrefs. Start calls parseFile, which
 * rebuilds lstFamilyAirplanes from scratch, so calling it again does not add to earlier results.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyAndAircrafts {
    public string familyName;
    public List<string> lstAircrafts;
}

public class AirplanesTypeManager : MonoBehaviour {
    public TextAsset airplanesTxtFile;
    public List<FamilyAndAircrafts> lstFamilyAirplanes;

    void Start () {
        parseFile();
    }


    public void parseFile() {
        // Splits only on '\n', so a trailing '\r' stays on the last field; Trim removes it when
        // that field is the aircraft name.
        var airplanesInfoFromTextFile = airplanesTxtFile.text.Split('\n');
        lstFamilyAirplanes = new List<FamilyAndAircrafts>();

        foreach (var airplaneLine in airplanesInfoFromTextFile) {
            var airInfo = airplaneLine.Split(',');
            // Lines with fewer than two fields, blank lines included, are skipped, and any fields
            // after the second are ignored.
            if (airInfo.Length < 2) {
                continue;
            }
            var familyname = airInfo[0].Trim();
            var aircraft = airInfo[1].Trim();
            FamilyAndAircrafts family=null;
            // A linear search by exact trimmed name; only one entry per name is ever added, so at
            // most one match exists.
            for (int i = 0; i < lstFamilyAirplanes.Count; i++) {
                if (lstFamilyAirplanes[i].familyName == familyname) {
                    family = lstFamilyAirplanes[i];
                }
            }

            if (family == null) {
                family = new FamilyAndAircrafts();
                family.familyName = familyname;
                family.lstAircrafts = new List<string>();
                lstFamilyAirplanes.Add(family);
            }
            family.lstAircrafts.Add(aircraft);
        }

        for (int i = 0; i < lstFamilyAirplanes.Count; i++) {
            // The key is QT_ plus the family name; a family X listed on three lines gives QT_X =
            // 3, and repeated aircraft lines each count.
            PlayerPrefs.SetInt("QT_" + lstFamilyAirplanes[i].familyName, lstFamilyAirplanes[i].lstAircrafts.Count);
        }
    }
}
