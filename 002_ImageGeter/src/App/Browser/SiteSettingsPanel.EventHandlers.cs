/*
 * Handles the settings form's events. File and folder pickers copy the chosen path into their text
 * box. A leave handler proposes a unique save folder named after the project. Two handlers set the
 * list-edited and accepted flags. The Applying handler blocks the apply until every site URL and
 * the save path pass their checks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App.Controls;
using App.Settings;
using Core;
namespace App.Browser {
    partial class SiteSettingsPanel : SettingsForm {

        private void SoundFileButton_Click(Object sender, EventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = SoundFilePath.Text;
            DialogResult result = dialog.ShowDialog(this.TopLevelControl);
            if (result != DialogResult.OK) return;
            SoundFilePath.Text = dialog.FileName;
        }

        private void _ancestorFolderTxb_Leave(Object sender, EventArgs e) {
            // Runs only while AutoPathPending is on and the box text is still the recorded
            // snapshot.
            if (_autoPathPending && _autoPath == _ancestorFolderTxb.Text) {
                DirectoryInfo dir = new DirectoryInfo(_autoPath);
                // && binds tighter than ||, so the folder is replaced when it does not exist, or
                // when it exists with no files and no subfolders.
                if (!dir.Exists || dir.GetFiles().Length == 0 && dir.GetDirectories().Length == 0) {
                    // The new path is a sibling of the old folder, named after the sanitized
                    // project name. If that exists, (1), (2) and so on are appended until no
                    // directory has the name. Example: with C:\Save\New, project Cats, and an
                    // existing C:\Save\Cats, the result is C:\Save\Cats(1).
                    _autoPath = dir.Parent.FullName + Path.DirectorySeparatorChar + AppPaths.SanitizeFileName(projNameTxb.Text);
                    Int32 i = 1;
                    while (Directory.Exists(_autoPath)) {
                        _autoPath = dir.Parent.FullName + Path.DirectorySeparatorChar + AppPaths.SanitizeFileName(projNameTxb.Text) + "(" + i.ToString() + ")";
                        i++;
                    }
                    _ancestorFolderTxb.Text = _autoPath;
                }
            }
        }

        private void _ancestorFolderButton_Click(Object sender, EventArgs e) {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.SelectedPath = _ancestorFolderTxb.Text;
            DialogResult result = dialog.ShowDialog();
            if (result != DialogResult.OK) return;
            _ancestorFolderTxb.Text = dialog.SelectedPath;
        }

        private void siteUrlList_ValuesChanged(Object sender, StringListControl.StringListEventArgs e) {
            _listEdited = true;
        }

        private void SiteSettingsPanel_Applied(Object sender, EventArgs e) {
            _accepted = true;
        }

        private void SiteSettingsPanel_Applying(Object sender, System.ComponentModel.CancelEventArgs e) {
            // Cancel is set first so that every early return keeps the apply blocked. It is
            // cleared only after all URLs and CheckSavePath succeed. IsValidUrl shows its own
            // message, so the loop stops at the first bad URL.
            e.Cancel = true;

            foreach (String url in siteUrlList.Values) {               
                if (!IsValidUrl(url)) return;              
            }

            if (!CheckSavePath()) return;
            e.Cancel = false;
        }

        private void ParentSetting_CheckedChanged(Object sender, EventArgs e) {
            ApplyParentSetting((CheckBox)sender);
        }
    }
}
