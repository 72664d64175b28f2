/*
 * Merges a semicolon-separated CSV into the localization database asset: column 0 is the key,
 * column 1 the context, and header columns from index 2 name language codes. Entries whose key is
 * already in the asset are updated in place, new keys are appended, and entries whose key is
 * missing from the file are removed, so the asset follows the file. A missing file, a read error
 * or a file without data rows leaves the asset untouched.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.IO;
using Cysharp.Threading.Tasks;

namespace Dalvovo.Application.Services.Localization
{
    public static class LocalizationsDataBaseBuilder
    {
        public static async UniTask LoadCSVToScriptable(LocalizationDatabase localizationDB)
        {
            // The path is read on the main thread, as Unity requires; file I/O and parsing run off
            // it, and every exit switches back before returning.
            string csvPath = LocalizationConst.CSVPATH;
            await UniTask.SwitchToThreadPool();
            if (!File.Exists(csvPath))
            {
                Debug.LogError($"[{nameof(LocalizationsDataBaseBuilder)}] CSV not found: {csvPath}");
                await UniTask.SwitchToMainThread();
                return;
            }

            List<string> allLines = new List<string>();

            try
            {
                using (FileStream fs = new FileStream(csvPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    // The whole file is read into memory before parsing; only IOException is
                    // handled here.
                    while (!sr.EndOfStream)
                        allLines.Add(await sr.ReadLineAsync());
                }
            }
            catch (IOException ex)
            {
                Debug.LogError($"[{nameof(LocalizationsDataBaseBuilder)}] Error reading CSV: {ex.Message}");
                await UniTask.SwitchToMainThread();
                return;
            }

            // A header alone, or an empty file, counts as having no data.
            if (allLines.Count < 2)
            {
                Debug.LogWarning($"[{nameof(LocalizationsDataBaseBuilder)}] CSV has no data.");
                await UniTask.SwitchToMainThread();
                return;
            }

            // Cells are split on ';' without quote handling, so a semicolon inside a value starts
            // a new cell.
            string[] header = allLines[0].Split(';');
            HashSet<string> validLanguages = new HashSet<string>();

            // A repeated language code is warned about but its column is still read, so an entry
            // then carries two translations with that code and lookups take the first.
            for (int i = 2; i < header.Length; i++)
            {
                string lang = header[i].Trim();
                if (!string.IsNullOrEmpty(lang))
                {
                    if (!validLanguages.Add(lang))
                    {
                        Debug.LogWarning($"[{nameof(LocalizationsDataBaseBuilder)}] Duplicate language code: {lang}");
                    }
                }
            }

            // Keys are matched case-sensitively here; this map is built once, so a key repeated in
            // the CSV is appended twice, and duplicate keys already in the asset survive because
            // their key is seen.
            Dictionary<string, LocalizationEntry> existingEntries = localizationDB.entries
                .GroupBy(e => e.key)
                .ToDictionary(g => g.Key, g => g.First());

            HashSet<string> seenKeys = new HashSet<string>();

            int malformedRows = 0;

            // Starts at 1 to skip the header; blank lines are skipped without counting as
            // malformed.
            for (int i = 1; i < allLines.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(allLines[i])) continue;

                string[] row = allLines[i].Split(';');
                // A row needs at least a key and a context cell, so "greeting" alone counts as
                // malformed.
                if (row.Length < 2 || string.IsNullOrWhiteSpace(row[0]))
                {
                    malformedRows++;
                    continue;
                }

                string key = row[0].Trim();
                string context = row[1].Trim();
                seenKeys.Add(key);

                List<LocalizedText> translations = new List<LocalizedText>();
                // Stops at the shorter of header and row: with languages en and es, the row
                // "hi;ui;Hello" yields only an en translation, and cells past the header are
                // dropped.
                for (int j = 2; j < header.Length && j < row.Length; j++)
                {
                    string lang = header[j].Trim();
                    if (validLanguages.Contains(lang))
                    {
                        translations.Add(new LocalizedText
                        {
                            languageCode = lang,
                            value = row[j].Trim()
                        });
                    }
                }

                // Keeping the existing object preserves references to it; its translations are
                // replaced as a whole.
                if (existingEntries.TryGetValue(key, out var existing))
                {
                    existing.context = context;
                    existing.translations.Clear();
                    existing.translations.AddRange(translations);
                }
                else
                {
                    localizationDB.entries.Add(new LocalizationEntry
                    {
                        key = key,
                        context = context,
                        translations = translations
                    });
                }
            }

            // Drops every entry whose key did not appear in this CSV.
            localizationDB.entries.RemoveAll(e => !seenKeys.Contains(e.key));

            if (malformedRows > 0)
            {
                Debug.LogWarning($"[{nameof(LocalizationsDataBaseBuilder)}] Found {malformedRows} malformed rows in CSV.");
            }
            await UniTask.SwitchToMainThread();

            Debug.Log($"[{nameof(LocalizationsDataBaseBuilder)}] CSV processed. Entries: {seenKeys.Count}, Languages: {validLanguages.Count}");
        }
    }
}
