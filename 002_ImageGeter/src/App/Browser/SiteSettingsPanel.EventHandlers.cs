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
            if (dataGridSettings_SiteUrl_ShowDialog && dataGridSettings_SiteUrl == _ancestorFolderTxb.Text) {
                DirectoryInfo dir = new DirectoryInfo(dataGridSettings_SiteUrl);
                if (!dir.Exists || dir.GetFiles().Length == 0 && dir.GetDirectories().Length == 0) {
                    dataGridSettings_SiteUrl = dir.Parent.FullName + Path.DirectorySeparatorChar + AppPaths.SanitizeFileName(projNameTxb.Text);
                    Int32 i = 1;
                    while (Directory.Exists(dataGridSettings_SiteUrl)) {
                        dataGridSettings_SiteUrl = dir.Parent.FullName + Path.DirectorySeparatorChar + AppPaths.SanitizeFileName(projNameTxb.Text) + "(" + i.ToString() + ")";
                        i++;
                    }
                    _ancestorFolderTxb.Text = dataGridSettings_SiteUrl;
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

        private void allwaysPboss_Changed(Object sender, StringListControl.StringListEventArgs e) {
            dataGridSettings_SiteUrl_ListLookState = true;
        }

        private void _OkButton_Click(Object sender, EventArgs e) {
            _accepted = true;
        }

        private void SettingForm_FormClosing(Object sender, System.ComponentModel.CancelEventArgs e) {
            e.Cancel = true;

            foreach (String url in allwaysPboss.Values) {               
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
