/*
 * Downloads the full skill-level table and rebuilds the client's SkillsDB from it. Each entry is
 * parsed and added to the database. Entries whose name matches a MomoPlayerSkill value also
 * register their server skill id under that enum value. The rebuilt database is then written to
 * file, and the request reports success.
 */
namespace LorvaTo.Client.RageRun {

    public class RageRunQuerySkillDBFormatter : RageRunRequestFormatter {

        public RageRunQuerySkillDBFormatter(RageRunRequestChannel channel) :
            base(MomoHttpRequestType.Get, "{0}/v1/skilllevel/all", channel, false) {
        }

        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) {
            return new System.Collections.Generic.KeyValuePair<string, string>[] { 
                BuildAccessTokenValuePair(), BuildSignatureValuePair(), 
                BuildTimestampValuePair(), BuildDeviceInfoValuePair(), BuildClientIdValuePair()
            };
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            SimpleJSON.JSONArray skillsJsonArray = json["data"].AsArray;

            // An empty or missing array is treated as an error, and the existing SkillsDB is kept
            // as it is.
            if(skillsJsonArray == null || skillsJsonArray.Count == 0) {
                UnityEngine.Debug.LogError("Received empty skills db from sever!");
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else {
                // The clear runs only after a non-empty array has arrived, so a bad reply never
                // leaves the database empty.
                Client.SkillsDB.Clear();

                for(int i = 0; i < skillsJsonArray.Count; i ++) {
                    MomoPlayerSkillLevel level = ParseSkillLevel(skillsJsonArray[i]);
                    // Entries that ParseSkillLevel returns as null are skipped without a log.
                    if(level != null) {
                        MomoClient.Instance.SkillsDB.Add(level);

                        object skillEnum = null;
                        try {
                            // The match ignores case, so a server name such as "jump" would map to
                            // an enum member named Jump.
                            skillEnum = System.Enum.Parse(typeof(MomoPlayerSkill), level.SkillName, true);
                        }
                        catch(System.ArgumentException) {
                            UnityEngine.Debug.LogWarning("Unknown skill name from server: " + level.SkillName);
                        }
                        // Unknown names are still added to SkillsDB above; they just get no
                        // enum-to-id mapping.
                        if(skillEnum != null) {
                            MomoPlayerSkillLevel.SetSkillId((MomoPlayerSkill)((int)skillEnum), level.SkillId);
                        }
                    }
                }
                // The file is written once, after every entry has been processed.
                MomoClient.Instance.SkillsDB.WriteToFile();
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
