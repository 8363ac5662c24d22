/*
 * One-way WPF value converters that turn task data into display text or an image. The two byte
 * converters parse numeric fields out of a comma-separated string and format them through
 * Helper.ToGBMBKB. The status converter maps upload or download enum values to labels, the
 * progress converter turns a decimal fraction into a percent, and the language converter builds an
 * image from a language code. Each Convert returns an empty string for a value of a type it does
 * not accept, and each ConvertBack throws.
 */
using System;
using System.Windows.Data;
using Transcoding.ClassLib;

namespace Transcoding.Utility
{
    public class ZipFileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                try
                {
                    string tmpStr = value as string;
                    // Reads the third comma-separated field as a byte count, e.g. "a,b,1536" →
                    // ToGBMBKB(1536) → "1.5KB".
                    if (tmpStr.Split(',') != null && tmpStr.Split(',').Length > 1)
                    {
                        return Helper.ToGBMBKB(long.Parse(tmpStr.Split(',')[2]));
                    }
                }
                catch
                {
                    // Any failure while splitting, indexing or parsing shows as an empty string
                    // instead of an exception in the binding.
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws on any write-back, so this converter fits only bindings that never push
            // values back to the source.
            throw new System.NotImplementedException();
        }
    }

    public class TransmissionSpeedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                try
                {
                    string tmpStr = value as string;
                    if (tmpStr.Split(',') != null && tmpStr.Split(',').Length > 1)
                    {
                        // Subtracts field 0 from field 1 and appends "/s", e.g. "1048576,3145728"
                        // → 2097152 → "2MB/s"; fields after the second are ignored.
                        string[] bytesArr = tmpStr.Split(',');
                        // A falling count gives a negative difference. It is below every unit, so
                        // it prints in bytes, for example "-2048Byte/s".
                        string speed = Helper.ToGBMBKB(long.Parse(bytesArr[1]) - long.Parse(bytesArr[0])) + "/s";
                        return speed;
                    }
                }
                catch
                {
                    // Non-numeric or out-of-range fields make long.Parse throw and end here as an
                    // empty string.
                    return string.Empty;
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class ShowStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The boxed enum type decides between upload and download labels; every label is fixed
            // Chinese text except Abnormal, which is looked up through LangHelper and so follows
            // the loaded language dictionary.
            if (value is UploadStatus)
            {
                //上传
                UploadStatus uploadStatus = (Transcoding.ClassLib.UploadStatus)value;
                string status = string.Empty;
                switch (uploadStatus)
                {
                    case Transcoding.ClassLib.UploadStatus.Init:
                        {
                            status = "开始任务";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.Compression:
                        {
                            status = "正在压缩...";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.CompressionCompleted:
                        {
                            status = "压缩完成";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.Uploading:
                        {
                            status = "上传中...";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.Uploaded:
                        {
                            status = "上传完成";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.Completed:
                        {
                            status = "任务完成";
                            break;
                        }
                    case Transcoding.ClassLib.UploadStatus.Abnormal:
                        {
                            // Gives an empty string when no merged resource dictionary holds this
                            // key.
                            status = LangHelper.GetLiteral("Utility.Converter.L0");
                            break;
                        }
                    // Any value without a case keeps the empty status.
                    default:
                        break;
                }
                return status;
            }
            else if (value is DownloadStatus)
            {
                //下载
                DownloadStatus downloadStatus = (Transcoding.ClassLib.DownloadStatus)value;
                string status = string.Empty;
                switch (downloadStatus)
                {
                    case Transcoding.ClassLib.DownloadStatus.Init:
                        {
                            status = "开始任务";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.Downloading:
                        {
                            status = "下载中...";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.Downloaded:
                        {
                            status = "下载完成";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.DeCompression:
                        {
                            status = "正在解压...";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.DeCompressioned:
                        {
                            status = "解压完成";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.Completed:
                        {
                            status = "任务完成";
                            break;
                        }
                    case Transcoding.ClassLib.DownloadStatus.Abnormal:
                        {
                            status = LangHelper.GetLiteral("Utility.Converter.L0");
                            break;
                        }
                    default:
                        break;
                }
                return status;
            }
            return string.Empty;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class ProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed decimal is formatted; a double or int progress value falls through to
            // an empty string.
            if (value is decimal)
            {
                decimal decimalstr = (decimal)value;
                // Scales the fraction by 100 and the int cast truncates toward zero, e.g. 0.4567m
                // → 45.67 → "45%"; 0.999m still shows "99%" until the value reaches 1.
                return ((int)(decimalstr * 100)).ToString() + "%";
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class LangIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string langType = value as string;
                if (!string.IsNullOrEmpty(langType))
                {
                    // Builds a pack URI into the Transcoding assembly's resources, one image per
                    // code, e.g. "en-us" → Images/Lang/en-us.png.
                    var path = "pack://application:,,,/Transcoding;component/Images/Lang/" + langType + ".png";
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
                }
            }
            // A null, empty or non-string code returns an empty string, not an image, so the
            // target shows no picture.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
