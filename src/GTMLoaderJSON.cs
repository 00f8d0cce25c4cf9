/*
 * Rebuilds the editorValues list of the sibling GoogleTagEditorMode from the JSON text in its
 * jsonFile. Reload fetches that component and runs LoadJSON, which clears the list and routes each
 * containerVersion.variable entry by its type. LoadVariable adds one pair, while
 * LoadValueCollection and LoadExperiment pass a packed string to AddKeyValuePairs, which splits it
 * into many pairs.
 */
using UnityEngine;
using SimpleJSON;

[RequireComponent(typeof(GoogleTagEditorMode))]
public class GTMLoaderJSON : MonoBehaviour
{
    GoogleTagEditorMode GTM;

    public void Reload()
    {
        GTM = GetComponent<GoogleTagEditorMode>();
        LoadJSON();
    }

    void LoadJSON()
    {
        // Returning here, before the Clear, keeps the values from the last successful load.
        if (GTM.jsonFile == null || GTM.jsonFile.text.Length < 1)
        {
            Debug.LogError("JSON file doesn't exist or it's empty");
            return;
        }

        // Clearing first stops a repeated Reload from appending duplicates; keys are still not
        // deduplicated within one load.
        GTM.editorValues.Clear();

        JSONNode root = JSON.Parse(GTM.jsonFile.text);
        JSONNode variables = root["containerVersion"]["variable"];

        for (int i = 0; i < variables.Count; i++)
        {
            string type = variables[i]["type"].Value;

            // Entries of any other type are skipped.
            if (type == "c")
                LoadVariable(variables[i]);

            if (type == "gae")
                LoadExperiment(variables[i]);

            if (type == "vc")
                LoadValueCollection(variables[i]);
        }
    }

    void LoadVariable(JSONNode node)
    {
        GoogleTagEditorMode.Value value = new GoogleTagEditorMode.Value();
        value.key = node["name"].Value;
        value.value = node["parameter"][0]["value"].Value;
        GTM.editorValues.Add(value);
    }

    void LoadValueCollection(JSONNode node)
    {
        string collection = node["parameter"][0]["value"].Value;
        AddKeyValuePairs(collection);
    }

    void LoadExperiment(JSONNode node)
    {
        // Takes the first parameter keyed "variations", then reads the value of the second map
        // entry in its first list item.
        string collection = GetNodeWhere(node["parameter"], "key", "variations")["list"][0]["map"][1]["value"].Value;
        AddKeyValuePairs(collection);
    }

    void AddKeyValuePairs(string collection)
    {
        // Example: "{'a': '1',\n 'b': '2'}" drops the newline and splits on commas into "{'a':
        // '1'" and " 'b': '2'}"; trimming braces, spaces and quotes around a ':' split then yields
        // a=1 and b=2.
        collection = collection.Replace("\n", string.Empty);
        string[] entries = collection.Split(',');

        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = entries[i].Trim(' ', '{', '}');
            string[] parts = entries[i].Split(':');

            for (int j = 0; j < parts.Length; j++)
                parts[j] = parts[j].Trim('\'', ' ');

            GoogleTagEditorMode.Value value = new GoogleTagEditorMode.Value();
            value.key = parts[0];
            value.value = parts[1];
            GTM.editorValues.Add(value);
        }
    }

    JSONNode GetNodeWhere(JSONNode parentNode, string key, string value)
    {
        foreach (JSONNode child in parentNode.AsArray)
        {
            if (child[key].Value == value)
                return child;
        }

        return null;
    }
}
