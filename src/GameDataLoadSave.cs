/*
 * Stores and restores one GameDataPersistent object as pretty-printed JSON under a single
 * PlayerPrefs key, using FullSerializer. HasGameDataPersistent checks whether that key exists.
 * Loading and saving each report failure by returning false and logging the serializer's messages.
 * Warnings are logged but still count as success.
 */
using UnityEngine;

public static class GameDataLoadSave
{
    private const string TETRA_GAME_DATA_PERSISTENT = "TetraGameDataPersistent";

    public static bool HasGameDataPersistent()
    {
        return PlayerPrefs.HasKey(TETRA_GAME_DATA_PERSISTENT);
    }

    /// <summary>
    /// Parses the stored string as JSON and deserializes it into the caller's instance through ref,
    /// so the caller supplies the object to fill. Returns false only when deserialization reports
    /// failure.
    /// </summary>
    public static bool TryLoadGameDataPersistent(ref GameDataPersistent deserialized)
    {
        var serializedPersistentGameDataState = PlayerPrefs.GetString(TETRA_GAME_DATA_PERSISTENT);
        var serializedData = FullSerializer.fsJsonParser.Parse(serializedPersistentGameDataState);
        FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
        var result = serializer.TryDeserialize(serializedData, ref deserialized);
        if (result.Failed)
        {
            Debug.LogErrorFormat("[GameDataLoadSave::TryLoadGameDataPersistent] FAIL '{0}'", result.FormattedMessages);
            return false;
        }
        if (result.HasWarnings)
        {
            Debug.LogWarningFormat("[GameDataLoadSave::TryLoadGameDataPersistent] WARN '{0}'", result.FormattedMessages);
        }
        return true;
    }

    public static bool TrySaveGameDataPersistent(GameDataPersistent deserialized)
    {
        FullSerializer.fsData serializedData;
        FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
        var result = serializer.TrySerialize(deserialized, out serializedData);
        if (result.Failed)
        {
            Debug.LogErrorFormat("[GameDataLoadSave::TrySaveGameDataPersistent] FAIL '{0}'", result.FormattedMessages);
            return false;
        }
        if (result.HasWarnings)
        {
            Debug.LogWarningFormat("[GameDataLoadSave::TrySaveGameDataPersistent] WARN '{0}'", result.FormattedMessages);
        }
        // Reached only when serialization did not fail. The formatted JSON replaces any earlier
        // value stored under the key.
        var serializedPersistentGameDataState = FullSerializer.fsJsonPrinter.PrettyJson(serializedData);
        PlayerPrefs.SetString(TETRA_GAME_DATA_PERSISTENT, serializedPersistentGameDataState);
        return true;
    }
}
