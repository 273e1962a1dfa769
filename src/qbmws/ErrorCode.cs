namespace qbmws
{
	internal enum ErrorCode
	{
		Code2 = 2,
		Code3 = 3,
		Code5 = 5,
		Code6 = 6,
		Code18 = 18,
		Code25 = 25,
		Code29 = 29,
		Code30 = 30,
		Code32 = 32,
		Code39 = 39,
		Code80 = 80,
		Code87 = 87,
		Code110 = 110,
		Code112 = 112,
		Code123 = 123,
		Code145 = 145,
		Code183 = 183,
		Code206 = 206,
		Code267 = 267,
	}
}
