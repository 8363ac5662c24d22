/*
 * User control that shows a random verification code as a picture and checks typed input against
 * it. Each Create call makes a new code of WordLenght characters (4 by default), stores it in
 * IdentifyCode and redraws the canvas. Refresh and the refresh button both call Create. IsVerified
 * compares the input with the current code, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Globalization;
using System.Security.Cryptography;

namespace Transcoding.Content
{
    /// <summary>
    /// ucIdentifyCode.xaml 的交互逻辑
    /// </summary>
    public partial class ucIdentifyCode : UserControl
    {
        /// <summary>
        /// 验证码
        /// </summary>
        protected string IdentifyCode { get; set; }
        /// <summary>
        /// 验证码长度
        /// </summary>
        protected int WordLenght { get; set; }

        public ucIdentifyCode()
        {
            InitializeComponent();
            WordLenght = 4;
            Create();
        }

        public ucIdentifyCode(int wordLength)
        {
            InitializeComponent();
            WordLenght = wordLength;
            Create();
        }
        /// <summary>
        /// 是否验证通过
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsVerified(string input)
        {
            // ToLower on both sides makes Ab3x match aB3X. The input must not be null.
            return IdentifyCode.ToLower() == input.ToLower();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            Create();
        }

        protected void Create()
        {
            IdentifyCode = GetRandomIdentifyWords(WordLenght);
            CreateIdentifyCodePicture(IdentifyCode);
        }

        /// <summary>
        /// 获取随机验证码
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        protected string GetRandomIdentifyWords(int count)
        {
            StringBuilder szRandomLetter = new StringBuilder();
            // A pool of 62 one-character strings: indices 0 to 25 are a to z, 26 to 51 are A to Z,
            // and 52 to 61 are digits.
            List<string> list = new List<string>();
            for (char i = 'a'; i <= 'z'; i++)
                list.Add(i.ToString());
            for (char i = 'A'; i <= 'Z'; i++)
                list.Add(i.ToString());
            for (char i = '0'; i <= '9'; i++)
                list.Add(i.ToString());

            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < count; i++)
                {
                    random.GetBytes(buffer);
                    // Four random bytes read as an unsigned int are reduced modulo 62 to pick a
                    // character. A value of 100 gives index 38, the letter M.
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)list.Count());
                    szRandomLetter.Append(list[index]);
                }
            }

            return szRandomLetter.ToString();
        }

        /// <summary>
        /// 根据
        /// </summary>
        /// <param name="showWords"></param>
        protected void CreateIdentifyCodePicture(string showWords)
        {
            SolidColorBrush[] colors = new SolidColorBrush[] { Brushes.Green, Brushes.Red, Brushes.Goldenrod, Brushes.SkyBlue };
            Random r = new Random();

            // Width and Height are read directly, so the canvas needs explicit sizes for the
            // bitmap and the noise below.
            var rectWidth = IdentifyCodeCanvas.Width;
            var rectHeight = IdentifyCodeCanvas.Height;
            IdentifyCodeCanvas.Background = new SolidColorBrush(Color.FromArgb(80, 230, 230, 230));//设置背景  

            #region 字母

            DrawingVisual dv = new DrawingVisual();
            DrawingContext dc = dv.RenderOpen();
            for (int i = 0; i < showWords.ToCharArray().Length; i++)
            {
                // r.Next(100) % 4 picks one of the four brushes for each character.
                dc.DrawText(new FormattedText(showWords.ToCharArray()[i].ToString(),
                    CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight, new Typeface("Verdana"), 20,
                    colors[r.Next(100) % colors.Length]),
                    new Point(20 * i, 0));//随机给每个字母染色  
            }
            dc.Close();

            //渲染 
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)IdentifyCodeCanvas.Width,
                (int)IdentifyCodeCanvas.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(dv);
            ImageSource img = BitmapFrame.Create(bitmap);
            Image image = new Image();
            image.Stretch = Stretch.Fill;
            image.Source = img;
            // Clearing first removes the previous picture and its noise dots, so repeated
            // refreshes do not pile up children.
            IdentifyCodeCanvas.Children.Clear();
            IdentifyCodeCanvas.Children.Add(image);

            #endregion

            #region 噪点  

            Random rad = new Random();
            double w = rectWidth;
            double h = rectHeight;

            // Adds one 1-by-1 gray rectangle per 10 square units of canvas at a random spot, above
            // the text image. A 100 by 30 canvas gets 300 dots.
            for (int i = 0; i < (w * h) / 10; i++)//循环产生噪点  
            {
                Rectangle rect = new Rectangle();
                Canvas.SetLeft(rect, rad.Next((int)w));
                Canvas.SetTop(rect, rad.Next((int)h));
                rect.Width = 1;
                rect.Height = 1;
                rect.Fill = Brushes.Gray;
                IdentifyCodeCanvas.Children.Add(rect);
            }

            #endregion
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
    }
}
